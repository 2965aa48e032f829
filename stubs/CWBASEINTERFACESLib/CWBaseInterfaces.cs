// Stand-in for the CodeWrights framework's GUI interfaces (CWBASEINTERFACESLib): how a DTM's ActiveX GUI
// finds the DTM's GUI connector and how the connector informs the GUI.
namespace CWBASEINTERFACESLib
{
	/// <summary>A DTM that hands out a GUI connector to each of its GUIs.</summary>
	public interface ICWGUIConnProvider
	{
		ICWGUIConnector GetGuiConnector();
	}

	/// <summary>The DTM's side of one GUI.</summary>
	public interface ICWGUIConnector
	{
		bool OnInit(string invokeId, string functionCall);
		bool OnPrepareToRelease(string invokeId);
		/// <summary>The GUI's inner control that carries its SDK module.</summary>
		void OnInnerControlCreated(string invokeId, object control);
	}

	public interface ICWGUIConnector2 : ICWGUIConnector
	{
		void SetGuiInformer(string invokeId, ICWGUIInformer informer);
	}

	/// <summary>The GUI's side: its status bar and lock.</summary>
	public interface ICWGUIInformer
	{
		void SetCustomLock(byte colBGRed, byte colBGGreen, byte colBGBlue, string bstrImagePath, bool bTransparent);
		void SetStatusPart(int iPart, int idIcon, string bstrText);
		void SetCustomStatusPart(int iPart, string bstrIconPath, string bstrText, int nWidth);
		/// <summary>7 connecting, 8 connected, 9 disconnecting, 12 checking the device, else no connection.</summary>
		void OnStateChanged(int iState);
		void SetLock(bool bLock);
	}

	public interface ICWGUILicense
	{
		void SetLicenseStatus(bool bShowStatus, int iStatusHeight, bool bUseExternBitmap, string bstrImagePath, int iTextXPos, string bstrText,
			int colFGRed, int colFGGreen, int colFGBlue, int colBGRed, int colBGGreen, int colBGBlue, string strFontName, int iFontHeight, bool bBold, bool bItalic);
	}
}
