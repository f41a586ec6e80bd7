/*
 * Lays out the menu scene when it opens: Start reads the saved menu state, map state and level
 * from PlayerData, then puts panels straight at their end positions instead of animating them.
 * Unity runs every Awake before any Start, so these calls override the intro animations that the
 * logo and extra elements begin in their own Awake. In the Default state nothing here runs, and
 * those intros play on.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

/// <summary>
/// Chooses which menu panels appear when the scene opens, from the two state fields that Start
/// copies from PlayerData (set through menuInitState).
/// </summary>
public class MenuSceneInitial : MonoBehaviour
{
    public UI_WorldMapPanel worldMap;
    public UI_Map map;
    public UI_GameLogo gameLogo;
    public UI_MainPanel mainPanel;
    public UI_ExtraElements extraElement;
    public UI_CreditPanel creditPanel;

    public enum MenuState
    {
        Default, ShowMap, End
    }
    public enum MapState
    {
        Default, SelectLevel
    }

    // 用这两个变量来定义场景的初始状态
    public MenuState menuState = MenuState.Default;
    public MapState mapState = MapState.Default;

    public int level = 0; // 要进入的小关卡编号

    void Start()
    {
        menuState = PlayerData.menuState;
        mapState = PlayerData.mapState;
        level = PlayerData.menuInitLevel;
        switch (menuState)
        {
            case MenuState.ShowMap:
                {
                    worldMap.IntroUIImmediately();
                    gameLogo.ToLeftImmediately();
                    mainPanel.StoryMode();
                    extraElement.HideUI();

                    switch (mapState)
                    {
                        case MapState.SelectLevel:
                            {
                                // level indexes map.buttons directly, so PlayerData.menuInitLevel
                                // must be a valid button index whenever the map opens in
                                // SelectLevel.
                                EventSystem.current.SetSelectedGameObject(map.buttons[level].gameObject);
                                map.OnInit(level);
                            }
                            break;
                    }
                }
                break;
            // The credits route moves the logo aside and hides the extra elements as ShowMap does,
            // but shows the credits instead of the map.
            case MenuState.End:
                {
                    gameLogo.ToLeftImmediately();
                    mainPanel.Credit();
                    extraElement.HideUI();
                    creditPanel.ShowUI();
                }
                break;
        }
    }

}
