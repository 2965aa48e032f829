/*
 * Holds the protocol's identifier string and its display name as constants.
 */
using System.Runtime.InteropServices;

namespace SELBERO.DTM.UCPROG1
{
  [ComVisible(false)]
  public class UCPROG1Consts
  {
    public const string CPROTID_UCPROG1 = "A12EA18C-3799-40B6-80F9-36A9E4CE51C3";

    public const string CPROTNAME_UCPROG1 = "UC-PROG1";
  }

}
