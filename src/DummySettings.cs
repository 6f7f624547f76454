/*
 * Serializable wrapper around two integers, allocated in the constructor so the field starts
 * non-null.
 */
using System;

[Serializable]
public class DummySettingsClass
{
	[Serializable]
	public class DummySettings
	{
		public int type;
		public int id;
	}

	public DummySettings dummySettings;

	public DummySettingsClass()
	{
		dummySettings = new DummySettings();
	}
}
