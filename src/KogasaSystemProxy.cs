/// <summary>
/// Serializable skill tables where each entry holds a level from 0 to 2 plus paired titles, texts,
/// costs and buttons; the proxy only holds a callback taking a level.
/// </summary>
[System.Serializable]
public class KogasaSystemData {
  [System.Serializable]
  public class Item {
    [UnityEngine.Range(0, 2)]
    public int level;
    public string[] title = new string[2];
    public string[] content = new string[2];
    public float[] cost = new float[2];
    public UnityEngine.UI.Button[] skillBtn = new UnityEngine.UI.Button[2];
  }
  public Item[] skills = new Item[2];
}

public class KogasaSystemProxy {
  public delegate void SetProxy(int lv);
  public SetProxy setProxy;
}
