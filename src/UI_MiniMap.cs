/*
 * Draws a scrolling minimap: the map image moves opposite the player's position and the frame
 * rotates with the camera's yaw.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_MiniMap : MonoBehaviour
{
    public Image miniMap;
    public RectTransform mapFrame;
    public Transform MiniMapRotate;
    public Image playerIcon;

    Vector3 mapOffset;
    Vector3 mapOffsetLocal;

    void Start()
    {
        miniMap.sprite = UI_DataGetter.instance.mapSprite;
        miniMap.SetNativeSize();
        if (MapOffset.instance)
        {
            mapOffset = MapOffset.instance.mapOffset;
        }
        else
        {
            mapOffset = Vector3.zero;
        }
        // Adding half the frame size means a 200×100 frame with zero offset gives (100, 50).
        mapOffsetLocal = new Vector3(mapOffset.x+mapFrame.sizeDelta.x/2 , mapOffset.y + mapFrame.sizeDelta.y / 2, 0);
    }

    void Update()
    {
        MiniMapRotate.eulerAngles = new Vector3(0, 0, Camera.main.transform.eulerAngles.y);
        // Three UI units per world unit: player x = 10 moves the map 30 left, and world z drives
        // the map's y.
        miniMap.rectTransform.anchoredPosition = new Vector3(-3 * PlayerSystem.instance.transform.position.x + mapOffsetLocal.x, -3*PlayerSystem.instance.transform.position.z+mapOffsetLocal.y, 0);

        playerIcon.rectTransform.localEulerAngles = new Vector3(0, 0, -PlayerSystem.instance.transform.eulerAngles.y) + new Vector3(0, 0, Camera.main.transform.eulerAngles.y);
    }
}
