using System;

namespace DTDEditor
{
	/// <summary>
	/// Specifies different types of the project platforms.
	/// </summary>
	[Serializable]
	public enum DTDPlatform
	{
		/// <summary>
		/// Android is 0, so an unset platform value reads as Android.
		/// </summary>
		Android,
		iOS,
		MacOS,
		Windows,
		WebGL,
		WinStore
	}
}
