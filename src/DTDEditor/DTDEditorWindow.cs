using System;

namespace DTDEditor
{
	/// <summary>
	/// Specifies different types of windows used in DevToDev.
	/// </summary>
	[Serializable]
	public enum DTDEditorWindow
	{
		/// <summary>
		/// Choise is 0, the default window value.
		/// </summary>
		Choise,
		Analytics,
		Notifications
	}
}
