namespace Pelvedor
{
	/// <summary>
	/// Which of an entry's values is read: its variable (hashtags), its minimum (screen names) or
	/// its maximum (filter words).
	/// </summary>
	internal enum EntryValueType
	{
		EntryValueVariable,
		EntryValueMinimum,
		EntryValueMaximum
	}
}
