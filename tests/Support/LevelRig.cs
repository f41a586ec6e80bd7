using UnityEngine;

/// <summary>
/// A level scene's player side for the menu jobs: the level systems and the player (Rigs), with the
/// drop components the Byakuren perks switch (PlayerData's proxies need them on the player), and
/// the scene's LevelInitialization that applies what the menu chose.
/// </summary>
public static class LevelRig
{
    public static PlayerSystem Player()
    {
        // Rigs.Systems puts its input manager on the systems object; the menu's manager, kept across
        // the load, would make that copy destroy its object with every system on it.
        if (PlayerInputsManager.instance != null)
        {
            Object.Destroy(PlayerInputsManager.instance.gameObject);
            FrameLoop.Step();
        }
        Rigs.Systems();
        PlayerSystem player = Rigs.Player();
        player.gameObject.AddComponent<DropItemWhenHit>();
        player.gameObject.AddComponent<DropItemByTime>();
        player.gameObject.AddComponent<DropBombByTime>();
        return player;
    }

    public static LevelInitialization Initialization()
    {
        GameObject go = new GameObject("LevelInitialization");
        go.SetActive(false);
        LevelInitialization init = go.AddComponent<LevelInitialization>();
        init.checkPieceId = new int[0];
        go.SetActive(true);
        return init;
    }
}
