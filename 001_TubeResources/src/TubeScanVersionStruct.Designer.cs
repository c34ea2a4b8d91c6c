/// <summary>
///Class for global version string for TubeScan application
///</summary>

using System;

internal struct TubeScanVersionStruct
{
	/// <summary>
	///String for the Major/Minor/Build/Revision information
	///</summary>
	internal const string TubeScanVersion = "7.0.53.111";
	/// <summary>
	///String for the branch information - empty if production build
	///</summary>
	internal const string TubeScanVersionExtension = "";
}
