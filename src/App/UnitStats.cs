/*
 * Concrete GameplayStatsBox type that UnitInfo references; it adds no members.
 */
using UI;

namespace App
{
    public class UnitStats : GameplayStatsBox
    {
    }
}
