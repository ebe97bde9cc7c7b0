/*
 * A global Odin config asset, stored under Resources/Data/LevelOverview, that lists every level
 * asset read-only in the inspector.
 */
using Sirenix.OdinInspector;
using Sirenix.Utilities;

[GlobalConfig("Resources/Data/LevelOverview", UseAsset = true)]
public class LevelOverview : GlobalConfig<LevelOverview>
{
    [ListDrawerSettings(Expanded = true)]
    [ReadOnly]
    public LevelDataBase[] AllLevels;
}
