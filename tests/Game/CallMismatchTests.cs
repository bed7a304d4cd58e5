/*
 * Checks that unlocking a level through UnlockLevel shows in the live level manager and is written
 * out, so a freshly built manager also finds it unlocked.
 */
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class CallMismatchTests : TestWorld
{
    [Fact]
    public void UnlockLevelSavesTheUnlockAndItLoadsBack()
    {
        Make<SaveGameManager>();
        PersistantLevelDataManager levels = MissingClassesTests.MakeLevelData(6, 2);   // scene 5 opens chapter 2
        Assert.False(levels.LevelUnlocked(5));
        Make<UnlockLevel>().UnlockLevelByIndex(5);
        Assert.True(levels.LevelUnlocked(5));
        // Destroyed at once, not at the end of the frame, so the manager rebuilt next is made
        // after the old one is gone.
        Object.DestroyImmediate(levels.gameObject);
        Assert.True(MissingClassesTests.MakeLevelData(6, 2).LevelUnlocked(5));   // a new manager loads unlocked.save on waking
        Assert.Empty(Engine.Errors);
    }
}
