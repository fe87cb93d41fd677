namespace UI
{
	/// <summary>
	/// The hub's home screen: the index of each section in the hub's container, as the tutorials name
	/// them.
	/// </summary>
	public static class HubHome
	{
		public static class Section
		{
			public const int Packs = UI.Packs.SECTION_INDEX;
			public const int LevelSelect = UI.LevelSelect.SECTION_INDEX;
			public const int Workshop = App.Workshop.SECTION_INDEX;
		}
	}
}
