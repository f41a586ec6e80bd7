/*
 * Unity UI behaviours that read the shared UI_Controller, PlayerSystem and MissionSystem instances
 * every frame. UI_MiniMapMark clones marker prefabs under the minimap and the mission-mark area,
 * and shows them only while its object is within 20 units of the player. Out of range, it rotates
 * an edge arrow toward the object instead. UI_Mission runs a small state machine with DOTween
 * animations that slides the mission panel out, waits, and slides the next mission in. The other
 * classes size a notice, place a pick-up prompt, drive player bars and the point counter, apply
 * screen resolution choices, and set UI selection.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// 小地图指示器
/// </summary>
public class UI_MiniMapMark : MonoBehaviour
{
    /// <summary>
    /// Prefab only; OnEnable and Reset clone it, and every later change is made to the clone.
    /// </summary>
    [Header("=== 小地图显示信息 ===")]
    public GameObject miniMapMark;

    [Header("=== 主画面显示信息 ===")]
    public bool showInGameMark;
    public GameObject inGameMark;
    public bool showHpBar;
    public UI_HPBar inGameHpBar;
    /// <summary>
    /// Added to the canvas position of both the main-screen mark and the HP bar, so the default
    /// raises them 10 canvas units; the z part is dropped on assignment.
    /// </summary>
    public Vector3 inGameMarkOffset = new Vector3(0f, 10f, 0f);

    [Header("=== 小地图箭头信息 ===")]
    public bool showArrow;
    public GameObject miniMapArrow;

    /// <summary>
    /// The private fields hold the live clones, which OnEnable creates and OnDisable destroys, so
    /// each disable and enable cycle builds a fresh set.
    /// </summary>
    private UI_Controller _uiController;
    private GameObject _miniMapMark;
    private GameObject _inGameMark;
    private GameObject _miniMapArrow;
    private GameObject _inGameHpBar;
    private RectTransform _miniMapMarkRectTransform;
    private RectTransform _inGameMarkRectTransform;
    private RectTransform _inGameHpBarRectTransform;

    /// <summary>
    /// Only x and y are used; x is subtracted from the scaled world x, and y from the scaled world
    /// z.
    /// </summary>
    private Vector3 _Offset;
    private Transform _playerTransform;
    /// <summary>
    /// May be null; then no HP bar is made, and the screen position comes from this transform
    /// instead of an overhead attach point.
    /// </summary>
    private Unit thisUnit;

    private void Awake()
    {
        // Awake runs before OnEnable, so the HP bar check in OnEnable already sees this value.
        thisUnit = GetComponent<Unit>();
    }

    
    void OnEnable()
    {
        // When no UI_Controller exists at enable time, nothing is cloned, and Update also does
        // nothing because it checks the same field.
        _uiController = UI_Controller.instance;
        if (_uiController)
        {
            // Clones start inactive; VerifyMiniMapPos switches them on only while the object is in
            // range.
            _miniMapMark = Instantiate(miniMapMark);//创建小地图指示器
            _miniMapMark.SetActive(false);
            _miniMapMark.transform.SetParent(_uiController.uiMiniMap.miniMap.transform);//父物体设为小地图
            _miniMapMarkRectTransform = _miniMapMark.GetComponent<RectTransform>();

            if (showInGameMark && inGameMark != null)
            {
                _inGameMark = Instantiate(inGameMark);//同样地，创建主画面的指示器
                _inGameMark.SetActive(false);
                _inGameMark.transform.SetParent(_uiController.uiMissionMark);//父物体为任务标记区
                _inGameMarkRectTransform = _inGameMark.GetComponent<RectTransform>();
            }

            if (showArrow && miniMapArrow != null)
            {
                _miniMapArrow = Instantiate(miniMapArrow);
                _miniMapArrow.SetActive(false);
                _miniMapArrow.transform.SetParent(_uiController.uiMiniMap.transform);
                // Anchored at zero on the minimap root, so the arrow turns about that point.
                _miniMapArrow.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
            }

            if (thisUnit && showHpBar && inGameHpBar != null)
            {

                _inGameHpBar = Instantiate(inGameHpBar.gameObject);
                _inGameHpBar.SetActive(false);
                _inGameHpBar.transform.SetParent(_uiController.uiMissionMark);
                _inGameHpBarRectTransform = _inGameHpBar.GetComponent<RectTransform>();
                // The clone's UI_HPBar is pointed at this unit, not the prefab's.
                _inGameHpBar.GetComponent<UI_HPBar>().targetUnit = thisUnit;
            }

            if (MapOffset.instance)
            {
                _Offset = MapOffset.instance.mapOffset;
            }
            else
            {
                _Offset = Vector3.zero;
            }
            // Cached once per enable; both the range test and the arrow angle read it every frame.
            _playerTransform = PlayerSystem.instance.transform;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (_uiController)
        {
            // VerifyMiniMapPos also shows or hides the marks as a side effect. In range, world x
            // and z are scaled by 3 and offset, so world (10, y, 5) with an offset of (4, 2) gives
            // a minimap position of (26, 13).
            if (VerifyMiniMapPos())
            {
                //地图标记更新（小地图）
                _miniMapMarkRectTransform.anchoredPosition3D = new Vector3(transform.position.x * 3f - _Offset.x, transform.position.z * 3f - _Offset.y, 0);

                //禁用箭头
                if (showArrow && _miniMapArrow != null)
                {
                    // The arrow is only for out-of-range objects, so it is hidden here.
                    _miniMapArrow.SetActive(false);
                }

                if ((showInGameMark && _inGameMark != null) || (showHpBar && _inGameHpBar != null))
                {//主画面标记
                    Vector3 pos;
                    if (thisUnit)
                    {
                        // Uses the overhead attach point so the marks sit above the unit.
                        pos = Camera.main.WorldToScreenPoint(thisUnit.attachPoints.overhead.position);
                    }
                    else
                    {
                        pos = Camera.main.WorldToScreenPoint(this.transform.position);
                    }
                    // Pixels are normalised to 0–1 and then scaled to canvas units. For example,
                    // pixel (960, 540) on a 1920x1080 screen with a 1600x900 canvas becomes (800,
                    // 450).
                    pos.x /= Screen.width;
                    pos.y /= Screen.height;
                    pos.x *= UI_Controller.instance.uiCanvasRectTransform.sizeDelta.x;
                    pos.y *= UI_Controller.instance.uiCanvasRectTransform.sizeDelta.y;

                    if (_inGameMark)
                    {
                        // Assigning to a Vector2 anchoredPosition drops the z of both the screen
                        // depth and the offset.
                        _inGameMarkRectTransform.anchoredPosition = pos + inGameMarkOffset;
                    }

                    if (_inGameHpBar){
                        _inGameHpBarRectTransform.anchoredPosition = pos + inGameMarkOffset;
                    }
                    
                }
            }
            else
            {
                // VerifyMiniMapPos has already hidden the marks on this path, so only the arrow
                // can appear.
                if (showArrow && _miniMapArrow != null)//不在小地图范围内，显示出箭头
                {
                    //计算箭头旋转角度
                    Vector3 direction = new Vector3(transform.position.x, transform.position.z, 0) - new Vector3(_playerTransform.position.x, _playerTransform.position.z, 0);
                    // The direction runs from the player to the object in the ground plane (x, z
                    // mapped to x, y), and the angle is measured from straight up.
                    Vector3 origine = new Vector3(0, 1, 0);
                    // Vector3.Angle is unsigned, from 0 to 180 degrees.
                    float offsetAngle = Vector3.Angle(direction, origine);
                    // Cross(back, (dx, dy, 0)) is (dy, -dx, 0), so the dot with up is -dx. An
                    // object due east (dx = 10, dy = 0) therefore gives -90, a clockwise UI
                    // rotation that points right.
                    offsetAngle = Mathf.Sign(Vector3.Dot(origine, Vector3.Cross(Vector3.back, direction))) * offsetAngle;
                    // Adding the camera yaw keeps the arrow consistent with the camera's heading.
                    offsetAngle += Camera.main.transform.eulerAngles.y;
                    _miniMapArrow.SetActive(true);
                    _miniMapArrow.GetComponent<RectTransform>().localEulerAngles = new Vector3(0, 0, offsetAngle);
                }
            }
        }
    }

    //是否需要在小地图中显示
    bool VerifyMiniMapPos()
    {
        Vector2 selfPos = new Vector2(transform.position.x, transform.position.z);
        Vector2 playerPos = new Vector2(_playerTransform.position.x, _playerTransform.position.z);
        // Squared distances are compared with 20 squared (400), which avoids a square root. A
        // player at (0, 0) and an object at (12, 16) give exactly 400, which is not below the
        // limit, so the boundary counts as out of range.
        float distance = Vector2.SqrMagnitude(playerPos - selfPos);
        float showDistance = 20f;
        if (distance < showDistance * showDistance)
        {
            // The main-screen mark and HP bar follow the same range rule as the minimap mark.
            _miniMapMark.SetActive(true);
            if (_inGameMark)
            {
                _inGameMark.SetActive(true);
            }
            if (_inGameHpBar)
            {
                _inGameHpBar.SetActive(true);
            }
            return true;
        }
        else
        {
            _miniMapMark.SetActive(false);
            if (_inGameMark)
            {
                _inGameMark.SetActive(false);
            }
            if (_inGameHpBar)
            {
                _inGameHpBar.SetActive(false);
            }
            return false;
        }
    }

    void OnDisable()
    {
        // Releases the clones so they do not outlive this component in the UI hierarchy.
        if (_miniMapMark != null)
        {
            Destroy(_miniMapMark);
        }

        if (showInGameMark && _inGameMark != null)
        {
            Destroy(_inGameMark);
        }

        if (showHpBar && _inGameHpBar != null)
        {
            Destroy(_inGameHpBar);
        }

        if (showArrow && _miniMapArrow != null)
        {
            Destroy(_miniMapArrow);
        }
    }

    /// <summary>
    /// 重置控件，移动到新的按钮下
    /// </summary>
    /// <param name="resetMinMapMark">重置地图标志</param>
    /// <param name="resetInGameMark">重置主游戏图标</param>
    /// <param name="resetArrow">重置箭头</param>
    public void Reset(bool resetMinMapMark, bool resetInGameMark, bool resetArrow)
    {
        // Reset destroys and rebuilds only the parts whose flag is set; the HP bar is never
        // touched here.
        if (_miniMapMark != null && resetMinMapMark)
        {
            Destroy(_miniMapMark);
        }

        if (showInGameMark && _inGameMark != null && resetInGameMark)
        {
            Destroy(_inGameMark);
        }

        if (showArrow && _miniMapArrow != null && resetArrow)
        {
            Destroy(_miniMapArrow);
        }

        // The controller is re-read, so clones are rebuilt under whatever UI_Controller instance
        // is current.
        _uiController = UI_Controller.instance;
        if (_uiController)
        {
            if (miniMapMark != null && resetMinMapMark)
            {
                _miniMapMark = Instantiate(miniMapMark);//创建小地图指示器
                _miniMapMark.SetActive(false);
                _miniMapMark.transform.SetParent(_uiController.uiMiniMap.miniMap.transform);//父物体设为小地图
                _miniMapMarkRectTransform = _miniMapMark.GetComponent<RectTransform>();
            }

            if (showInGameMark && inGameMark != null && resetInGameMark)
            {
                _inGameMark = Instantiate(inGameMark);//同样地，创建主画面的指示器
                _inGameMark.SetActive(false);
                _inGameMark.transform.SetParent(_uiController.uiMissionMark);//父物体为任务标记区
                _inGameMarkRectTransform = _inGameMark.GetComponent<RectTransform>();
            }

            if (showArrow && miniMapArrow != null && resetArrow)
            {
                _miniMapArrow = Instantiate(miniMapArrow);
                _miniMapArrow.SetActive(false);
                _miniMapArrow.transform.SetParent(_uiController.uiMiniMap.transform);
                _miniMapArrow.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
            }

            // The offset and player transform are refreshed whether or not any part was rebuilt.
            if (MapOffset.instance)
            {
                _Offset = MapOffset.instance.mapOffset;
            }
            else
            {
                _Offset = Vector3.zero;
            }
            _playerTransform = PlayerSystem.instance.transform;
        }
    }
}

//任务UI
public class UI_Mission : MonoBehaviour
{
    public Text title;//标题
    public Text missionText;
    public Text extraText;
    public GameObject missionObj;//任务ui组件
    public int missionPtr = -1;//这个是任务指针，因为第一次启动后要立马切换，如果初始化与任务指针相同就会不进入第一个任务，所以把1设为-1
    /// <summary>
    /// The states are 1 show a new mission, 2 showing it and watching for a change, 3 start the
    /// exit, and 4 wait. Starting at 3 means the first frame runs the exit sequence and then syncs
    /// the pointer.
    /// </summary>
    private int _missionState = 3;

    public MissionSystem missionSystem => MissionSystem.instance();

    //新任务来临时
    void NewMissionStart()
    {
        // In RUN or Pause, the texts come from missionList[missionPtr] and the panel slides from x
        // = 250 to 0 over 0.5 s, then state 1 becomes 2. WIN or LOSE parks the machine at 4, and
        // any other state returns to 3, so the exit runs again next frame.
        if (missionSystem.gameState == GameState.RUN || missionSystem.gameState == GameState.Pause)
        {
            title.text = missionSystem.missionList[missionPtr].missionName;
            missionText.text = missionSystem.missionList[missionPtr].message;
            extraText.text = missionSystem.missionList[missionPtr].extraMessage;
            title.color = new Color(0, 0.7176471f, 0.52156866f);//回归蓝色
            missionObj.GetComponent<RectTransform>().anchoredPosition = new Vector3(250, 0, 0);
            missionObj.GetComponent<RectTransform>().DOAnchorPos(Vector3.zero, 0.5f);
            _missionState++;
        }
        else if (missionSystem.gameState == GameState.WIN || missionSystem.gameState == GameState.LOSE)
        {
            _missionState = 4;
        }
        else
        {
            _missionState = 3;
        }
    }
    
    // Update is called once per frame
    void Update()
    {
        // The cycle is 3 → 4 while the exit animation and coroutines run; WaitChangeState then
        // sets 1, NewMissionStart moves to 2, and a pointer change sends it back to 3.
        switch (_missionState)
        {
            case 1://启动新任务
                NewMissionStart();
                break;
            case 2://警报阶段，显示额外说明
                // Re-reading every frame lets later changes to extraMessage show while the mission
                // is active.
                extraText.text = missionSystem.missionList[missionPtr].extraMessage;
                break;
            case 3://退出任务阶段
                MissionOut();
                _missionState++;//等待退出
                // MissionOut's callbacks read missionPtr only when the tweens finish, so the lag
                // lookup uses this newly copied pointer.
                missionPtr = missionSystem.missionPtr;
                break;
            case 4:
                break;
        }
        // Checked after the switch, so a change seen in state 2 leads to the exit on the next
        // frame.
        if (_missionState == 2 && missionPtr != missionSystem.missionPtr)//当任务指向改变时
        {//这里符合逻辑，退出任务时执行切换任务
            _missionState = 3;//执行退出任务
        }
    }

    /// <summary>
    /// 任务退出动画
    /// </summary>
    void MissionOut()
    {
        // Five chained 0.1 s colour tweens flash the title. When the fourth ends, the fifth starts
        // together with the wait coroutine.
        title.DOColor(new Color(1, 0.7176471f, 0.52156866f), 0.1f).OnComplete(() =>
        {
            title.DOColor(Color.white, 0.1f).OnComplete(() =>
            {
                title.DOColor(new Color(1, 0.7176471f, 0.52156866f), 0.1f).OnComplete(() =>
                {
                    title.DOColor(Color.white, 0.1f).OnComplete(() =>
                    {
                        title.DOColor(new Color(1, 0.7176471f, 0.52156866f), 0.1f);
                        // lag holds a per-mission wait in seconds; without an entry, the wait
                        // after sliding out is 0.
                        if (missionPtr < missionSystem.lag.Count)//可用
                        {
                            StartCoroutine(WaitShowNext(missionSystem.lag[missionPtr]));
                        }
                        else
                        {
                            StartCoroutine(WaitShowNext());//无法找到延迟时间数据
                        }
                    });
                });
            });

        });

    }

    /// <summary>
    /// 退出动画完成时回调函数
    /// </summary>
    /// <param name="time">当退出动画完成时，再等待time就可以进入下个任务</param>
    /// <returns>返回一个欺骗编译器的匿名函数，执行函数时会启动协程</returns>
    TweenCallback OutComplete(float time = 0)
    {
        // The closure carries time into the OnComplete callback, which takes no arguments.
        TweenCallback cb = () =>
        {
            StartCoroutine(WaitChangeState(time));
        };
        return cb;
    }

    private IEnumerator WaitShowNext(float time = 0)
    {
        // The timeline is about 0.4 s of flashing, 1 s here, 0.5 s sliding out to x = 250, then
        // time. With a lag of 2, state 1 is reached about 3.9 s after the exit starts.
        yield return new WaitForSeconds(1f);
        Tweener missionOut = missionObj.GetComponent<RectTransform>().DOAnchorPos(new Vector3(250, 0, 0), 0.5f);
        missionOut.OnComplete(OutComplete(time));
    }

    private IEnumerator WaitChangeState(float time = 0)
    {
        yield return new WaitForSeconds(time);
        // Returning to state 1 makes the next Update call NewMissionStart.
        _missionState = 1;
    }

}

public class UI_Notice : MonoBehaviour
{
    public RectTransform rectTransform;
    public Text uiText;

    void Update()
    {
        Vector2 sizeDelta = rectTransform.sizeDelta;
        // The height is the text's y offset counted twice plus the text height, so an offset of 10
        // and a text height of 40 give 60.
        sizeDelta.y = uiText.rectTransform.anchoredPosition.y * 2 + uiText.rectTransform.sizeDelta.y;
        rectTransform.sizeDelta = sizeDelta;
    }
}

public class UI_PickUpNotice : MonoBehaviour
{
    public RectTransform rectTransform;
    public Text uiText;

    /// <summary>
    /// Static, so any caller can drive the single shared prompt held by UI_Controller. It hides the
    /// prompt when show is false, target is null, or player control is disabled.
    /// </summary>
    public static void PressKeyToDo(bool show, Transform target = null, string toDoWhat = "啥也不干")
    {
        if (show && target != null && PlayerSystem.instance.enableControl)
        {
            // Shows the name of the first binding of the Action input.
            string key = PlayerInputsManager.instance.playerInputs.Action.Bindings[0].Name;
            string content = "按下<color=orange>" + key + "</color>" + toDoWhat;
            UI_PickUpNotice pickUpNotice = UI_Controller.instance.uiPickUpNotice;
            pickUpNotice.gameObject.SetActive(true);
            pickUpNotice.uiText.text = content;

            // Same screen-to-canvas conversion as in UI_MiniMapMark, applied to the target's world
            // position.
            Vector3 pos = Camera.main.WorldToScreenPoint(target.position);
            pos.x /= Screen.width;
            pos.y /= Screen.height;
            pos.x *= UI_Controller.instance.uiCanvasRectTransform.sizeDelta.x;
            pos.y *= UI_Controller.instance.uiCanvasRectTransform.sizeDelta.y;
            pickUpNotice.rectTransform.anchoredPosition = pos;

        }
        else
        {
            UI_Controller.instance.uiPickUpNotice.gameObject.SetActive(false);
        }
    }
}

public class UI_PlayerBars : MonoBehaviour
{
    public Slider playerShieldSlider;
    public Slider playerActionSlider;

    public Image DpAlert;

    // The bars show the player's shield and action bar.
    void Update()
    {
        // Both bars are rewritten every frame from the player's current values.
        playerShieldSlider.value = PlayerSystem.instance.thisUnit.GetDpPercent();
        playerActionSlider.value = PlayerSystem.instance.GetComponent<PlayerActionBar>().actionValuePercent;
    }
}

public class UI_Point : MonoBehaviour
{
    public Text pointCount;//积分
    public Animator pointAnimator;//角标
    public Animator pointCountAnimator;

    // The player's points, whole part, kept up to date every frame.
    void Update()
    {
        // The cast truncates toward zero, so 12.9 shows as 12.
        pointCount.text = ((int)PlayerData.Point).ToString();
    }

    public void PointShake()
    {
        // Starting at normalised time 0 replays BombShake on layer 0 even if it is already
        // playing, with a 0.1 s blend.
        pointAnimator.CrossFade("BombShake", 0.1f, 0, 0);
        pointCountAnimator.CrossFade("BombShake", 0.1f, 0, 0);
    }
}

public class UI_ScreenSetting : MonoBehaviour
{
    public Dropdown screenSelect;
    public Toggle isFullScreen;
    Resolution[] resolutions;
    void Awake()
    {
        // Option 0 is the current resolution and the options after it are Screen.resolutions in
        // order, so dropdown index i above 0 maps to resolutions[i - 1].
        screenSelect.options.Add(new Dropdown.OptionData(Screen.width + "x" + Screen.height));
        screenSelect.captionText.text = Screen.width + "x" + Screen.height;
        isFullScreen.isOn = Screen.fullScreen;

        resolutions = Screen.resolutions;
        for (int i = 0; i < resolutions.Length; i++)
        {
            string option = resolutions[i].width + "x" + resolutions[i].height;
            screenSelect.options.Add(new Dropdown.OptionData(option));
        }
        
    }
    void Start()
    {
        // Listeners are added in Start, after Awake has filled the options, so building the list
        // does not apply a resolution.
        screenSelect.onValueChanged.AddListener(ApplyResolution);
        isFullScreen.onValueChanged.AddListener(ApplyWindowed);
    }

    void ApplyResolution(int selectIndex)
    {
        int width = Screen.width;
        int height = Screen.height;
        bool isFullScreen = this.isFullScreen.isOn;
        // Index 0 keeps the current size; index 3, for example, applies resolutions[2].
        if (selectIndex > 0)
        {
            width = resolutions[selectIndex - 1].width;
            height = resolutions[selectIndex - 1].height;
        }
        Debug.Log(width + "x" + height + "[" + isFullScreen + "]");
        Screen.SetResolution(width, height, isFullScreen);
    }

    /// <summary>
    /// Uses the same index mapping as ApplyResolution, but takes full-screen from the toggle's new
    /// value.
    /// </summary>
    void ApplyWindowed(bool isfull)
    {
        int width = Screen.width;
        int height = Screen.height;
        bool isFullScreen = isfull;
        int selectIndex = screenSelect.value;
        if (selectIndex > 0)
        {
            width = resolutions[selectIndex - 1].width;
            height = resolutions[selectIndex - 1].height;
        }
        Debug.Log(width + "x" + height + "[" + isFullScreen + "]");
        Screen.SetResolution(width, height, isFullScreen);
    }
}

public class UI_SetSelected : MonoBehaviour
{
    public GameObject target;

    public void SetSelected()
    {
        // Passing a null target clears the current selection.
        UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(target);
    }
}
