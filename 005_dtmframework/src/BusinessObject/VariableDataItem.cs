/*
 * Immutable record that BaseBo keeps for each object whose value or read-only handling depends on
 * the communication state: the object id, the value written back on release, and the handling
 * mode. It has no tracer and holds nothing to free, so Dispose(true) reports success and
 * finalization is suppressed.
 */
using SELBERO.DTM.General;
using System.Runtime.InteropServices;

namespace SELBERO.DTM.BusinessObject
{
    [ComVisible(false)]
    public class VariableDataItem : BaseClass
    {
        private int m_VariableId = 0;
        private object m_ReleaseCommunicationValue = null;
        private enumReadOnlyHandling m_ReadonlyHandling = enumReadOnlyHandling.ReadWrite;

        internal VariableDataItem(int variableid, object releasecommunicationvalue,
            enumReadOnlyHandling readonlyhandling)
            : base(null)
        {
            this.m_VariableId = variableid;
            this.m_ReleaseCommunicationValue = releasecommunicationvalue;
            this.m_ReadonlyHandling = readonlyhandling;
        }

        protected override bool Dispose(bool disposing)
        {
            return true;
        }


        public int VariableId
        {
            get
            {
                return this.m_VariableId;
            }
        }

        public object ReleaseCommunicationValue
        {
            get
            {
                return this.m_ReleaseCommunicationValue;
            }
        }

        public enumReadOnlyHandling ReadonlyHandling
        {
            get
            {
                return this.m_ReadonlyHandling;
            }
        }

    }
}
