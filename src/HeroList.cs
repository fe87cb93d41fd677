/// <summary>
/// The hero-type form of the generic unit list base, adding no members of its own.
/// </summary>
public class HeroList : App.BaseUnitList<App.HeroType>
{
}
