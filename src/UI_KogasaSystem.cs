/*
 * Runs a skill upgrade panel. Like the character panel, opening it pauses units, hides the game UI
 * and copies points into session state. data holds 11 groups of 2 skills; each skill has two tier
 * buttons and a level from 0 to 2 counting bought tiers, loaded from
 * PlayerData.KogasaSystemSaveData on open. RefreshContent rewires every button from the current
 * level, so the next tier is purchasable, bought tiers are selectable and later tiers show a lock
 * mask. A purchase raises the level in data directly and stages its cost; ConfirmButtonEvent
 * charges the points and saves the levels, while cancel leaves them to be overwritten on the next
 * open.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;
using UnityEngine.EventSystems;
using System;

public class UI_KogasaSystem : MonoBehaviour {
  /// <summary>
  /// Number of groups in data; with DATA_ITEM_MAX it sizes and bounds every walk over data and the
  /// saved level array.
  /// </summary>
  const int DATA_MAX = 11;
  const int DATA_ITEM_MAX = 2;

  [Serializable]
  public struct KogasaContent {
    public CharacterType chType;
    public GameObject chContent;
    public bool active;
  }
  public CanvasGroup thisCanvasGroup;
  public GameObject thisCamera;

  // information section
  public Text infoTitle;
  public Text infoContent;
  public Text infoPoint;
  public Text infoPrice;

  // content section
  public GameObject unlockMask;
  public GameObject lockMask;
  public GameObject content;

  // modal
  public UI_Modal modal;

  // confim section
  public Button cancelBtn;
  public Button confirmBtn;


  // game camera & canvas
  public GameObject gameUiCamera;
  public CanvasGroup gameUiCanvas;

  // content
  private float currentPoint;
  private float costedPoint;
  private GameObject selectedObj;

  // outline object
  public GameObject selectedOutlineObj;
  private GameObject _selectedOutlineObj;

  /// <summary>
  /// Item is a class, so the level++ in _Cost changes these entries in place until
  /// RefreshUpgradeData reloads them.
  /// </summary>
  public KogasaSystemData[] data = new KogasaSystemData[DATA_MAX];
  /// <summary>
  /// Each chContent is shown only while its character type is in PlayerData.allowCharacterList.
  /// </summary>
  public KogasaContent[] contentActiveList = new KogasaContent[(int)CharacterType.count];

  // Use this for initialization
  void Start() {
    // confim button
    confirmBtn.onClick.AddListener(ConfirmButtonEvent);

    // cancel button
    cancelBtn.onClick.AddListener(CancelButtonEvent);

    // set button state
    modal.addBtnClickAudio(confirmBtn, cancelBtn);
  }

  /// <summary>
  /// Unity calls OnEnable before Start, so enabling the object opens the panel.
  /// </summary>
  void OnEnable() {
    ShowUI();
  }

  public void ShowUI() {
    // set in-game state
    UnitManger.instance.PauseAllUnit(true);

    // set game ui camera/canvas
    gameUiCamera.SetActive(false);
    gameUiCanvas.alpha = 0;
    gameUiCanvas.interactable = false;
    gameUiCanvas.blocksRaycasts = false;

    thisCamera.SetActive(true);
    thisCanvasGroup.DOFade(1, 0.2f).OnComplete(() => {
      // set cancel button selected
      EventSystem.current.SetSelectedGameObject(cancelBtn.gameObject);

      // set button interactable
      thisCanvasGroup.interactable = true;
      thisCanvasGroup.blocksRaycasts = true;
    });

    currentPoint = PlayerData.Point;
    costedPoint = 0;

    // Levels must be loaded before RefreshContent, because it wires each button from its skill's
    // level.
    RefreshUpgradeData();
    RefreshContent();
  }

  public void HideUI() {
    thisCanvasGroup.DOFade(0, 0.2f).OnComplete(() => {
      thisCanvasGroup.interactable = false;
      thisCanvasGroup.blocksRaycasts = false;
      thisCamera.SetActive(false);

      // set game ui camera/canvas
      gameUiCamera.SetActive(true);
      gameUiCanvas.alpha = 1;
      gameUiCanvas.interactable = true;
      gameUiCanvas.blocksRaycasts = true;

      UnitManger.instance.PauseAllUnit(false);
    });
  }

  public void CancelButtonEvent() {
    HideUI();
  }

  public void ConfirmButtonEvent() {
    // The staged total is charged and cleared, and the levels are copied into PlayerData before
    // the save calls run.
    PlayerData.Point -= costedPoint;
    costedPoint = 0;
    PlayerData.KogasaSystemSaveData = GetUpgradeData();

    // change and save point
    SaveLoad.SetPoint();

    SaveLoad.SetKogasaSystemData();
    PlayerData.LoadKogasaSystem();

    HideUI();
  }

  /// <summary>
  /// btnIndex picks the tier, so button 0 shows title[0], content[0] and a truncated cost[0].
  /// </summary>
  private UnityAction ShowInfo(KogasaSystemData.Item item, int btnIndex) {
    return () => {
      infoTitle.text = item.title[btnIndex];
      infoContent.text = item.content[btnIndex];
      infoPrice.text = ((int)item.cost[btnIndex]).ToString();
    };
  }

  private UnityAction MaxLvInfo(GameObject thisObj) {
    return () => {
      if (selectedObj == thisObj) {
        modal.Modal(VoidFun).SetTitle("信 息").SetContent("该技能已经满级，无法继续升级！");
      } else {
        selectedObj = thisObj;
      }
    };
  }

  /// <summary>
  /// A click moves the outline to this button; clicking the already selected one does nothing.
  /// </summary>
  private UnityAction SetSelected(GameObject thisObj, KogasaSystemData.Item itemData) {
    return () => {
      if (selectedObj == thisObj) {
      } else {
        selectedObj = thisObj;
        SetButtonSelected(thisObj.GetComponentInChildren<Button>().transform);
      }
    };
  }

  /// <summary>
  /// Charges cost[level], the tier of the purchasable button: level 0 buys tier 0 on button 0, and
  /// level 1 buys tier 1 on button 1. The first click selects the button; a second click opens the
  /// confirm modal only if currentPoint covers the cost, and an information modal otherwise.
  /// </summary>
  private UnityAction CostPoint(GameObject thisObj, KogasaSystemData.Item itemData) {
    return () => {
      if (selectedObj == thisObj) {
        if (currentPoint >= itemData.cost[itemData.level]) {
          modal.Modal(_Cost(itemData)).SetTitle(itemData.title[itemData.level]).SetContent("升级此技能将" + "\n花费<color=red>" + itemData.cost[itemData.level] + "</color>蓝P点！");
        } else {
          modal.Modal(VoidFun).SetTitle(itemData.title[itemData.level]).SetContent("升级此技能将花费<color=red>" + itemData.cost[itemData.level] + "</color>蓝P点！" + "\n你身上点数不够升级！");
        }
      } else {
        selectedObj = thisObj;
        SetButtonSelected(thisObj.GetComponentInChildren<Button>().transform);
      }
    };
  }

  /// <summary>
  /// With level 0, cost[0] of 80 and 300 points, this leaves currentPoint 220, costedPoint 80 and
  /// level 1, so the rebuild makes button 1 purchasable.
  /// </summary>
  private UnityAction _Cost(KogasaSystemData.Item itemData) {
    return () => {
      // add point cost memory
      costedPoint += itemData.cost[itemData.level];
      currentPoint -= itemData.cost[itemData.level];

      itemData.level++;
      RefreshContent();
    };
  }

  private void VoidFun() { }

  private void RefreshInfo() {
    infoTitle.text = string.Empty;
    infoContent.text = string.Empty;
    infoPrice.text = 0.ToString();
  }

  private void RefreshContent() {
    RefreshInfo();
    for (int i = 0; i < contentActiveList.Length; i++) {
      var item = contentActiveList[i];

      if (PlayerData.allowCharacterList.Contains(item.chType)) {
        item.active = true;
      } else {
        item.active = false;
      }

      if (item.chContent != null) {
        item.chContent.SetActive(item.active);
      }
    }

    // ClearButtonMask below destroys every button child, including the outline, so both references
    // are dropped; the next click selects again and creates a new outline.
    _selectedOutlineObj = null;
    selectedObj = null;
    infoPoint.text = ((int)PlayerData.Point).ToString();

    if (costedPoint > 0) {
      infoPoint.text = ((int)PlayerData.Point).ToString() + " - <color=red>" + (int)costedPoint + "</color>";
    }

    // These buttons are persistent scene objects, so listeners added at runtime by the previous
    // refresh are removed first; otherwise old closures would keep firing alongside the new ones.
    for (int i = 0; i < DATA_MAX; i++) {
      for (int j = 0; j < DATA_ITEM_MAX; j++) {
        // clear all event listner
        data[i].skills[j].skillBtn[0].onClick.RemoveAllListeners();
        data[i].skills[j].skillBtn[1].onClick.RemoveAllListeners();

        // first button info init
        data[i].skills[j].skillBtn[0].onClick.AddListener(ShowInfo(data[i].skills[j], 0));
        // second button info init
        data[i].skills[j].skillBtn[1].onClick.AddListener(ShowInfo(data[i].skills[j], 1));

        data[i].skills[j].skillBtn[0].interactable = true;
        data[i].skills[j].skillBtn[1].interactable = true;

        ClearButtonMask(data[i].skills[j].skillBtn);
        modal.addBtnClickAudio(data[i].skills[j].skillBtn);

        // Level 0: tier 0 is purchasable and tier 1 is locked. Level 1: tier 0 is owned and
        // selectable, and tier 1 is purchasable. Level 2: both tiers are selectable with no mask.
        // Any other level keeps only the ShowInfo listeners.
        switch (data[i].skills[j].level) {
          case 0:
            // first button
            data[i].skills[j].skillBtn[0].onClick.AddListener(CostPoint(data[i].skills[j].skillBtn[0].gameObject, data[i].skills[j]));
            // second button
            data[i].skills[j].skillBtn[1].onClick.AddListener(SetSelected(data[i].skills[j].skillBtn[1].gameObject, data[i].skills[j]));
            SetButtonMask(data[i].skills[j].skillBtn[0].transform, unlockMask);
            SetButtonMask(data[i].skills[j].skillBtn[1].transform, lockMask);
            break;
          case 1:
            // second button
            data[i].skills[j].skillBtn[1].onClick.AddListener(CostPoint(data[i].skills[j].skillBtn[1].gameObject, data[i].skills[j]));
            data[i].skills[j].skillBtn[0].onClick.AddListener(SetSelected(data[i].skills[j].skillBtn[0].gameObject, data[i].skills[j]));
            SetButtonMask(data[i].skills[j].skillBtn[1].transform, unlockMask);
            break;
          case 2:
            data[i].skills[j].skillBtn[0].onClick.AddListener(SetSelected(data[i].skills[j].skillBtn[0].gameObject, data[i].skills[j]));
            // second button
            data[i].skills[j].skillBtn[1].onClick.AddListener(SetSelected(data[i].skills[j].skillBtn[1].gameObject, data[i].skills[j]));
            break;
          default:
            break;
        }
      }
    }
  }

  /// <summary>
  /// Removes the masks and outline from the last refresh by destroying every child of each button;
  /// destruction is deferred to frame end, so childCount stays stable during the loop.
  /// </summary>
  private void ClearButtonMask(Button[] btns) {
    for (int i = 0; i < btns.Length; i++) {
      for (int j = 0; j < btns[i].transform.childCount; j++) {
        var child = btns[i].transform.GetChild(j).gameObject;
        Destroy(child);
      }
    }
  }

  /// <summary>
  /// Clears one button the same way, then clones mask under it; SetParent keeps world position, so
  /// the template's localPosition and sizeDelta are copied back.
  /// </summary>
  private void SetButtonMask(Transform btnTransform, GameObject mask) {
    for (int i = 0; i < btnTransform.childCount; i++) {
      var child = btnTransform.GetChild(i).gameObject;
      Destroy(child);
    }

    var newMask = Instantiate(mask).GetComponent<RectTransform>();
    newMask.SetParent(btnTransform);
    var tmpMask = mask.GetComponent<RectTransform>();
    newMask.localPosition = tmpMask.localPosition;
    newMask.sizeDelta = tmpMask.sizeDelta;
  }

  /// <summary>
  /// Reuses one outline and reparents it with worldPositionStays false so it keeps its local layout
  /// on each button.
  /// </summary>
  private void SetButtonSelected(Transform btnTransform) {
    RectTransform newSelectedObj;
    if (_selectedOutlineObj == null) {
      newSelectedObj = Instantiate(selectedOutlineObj).GetComponent<RectTransform>();
      _selectedOutlineObj = newSelectedObj.gameObject;
    } else {
      newSelectedObj = _selectedOutlineObj.GetComponent<RectTransform>();
    }
    newSelectedObj.SetParent(btnTransform, false);
  }

  /// <summary>
  /// Flattens the levels, e.g. data[3].skills[1].level of 2 becomes upgradeData[3, 1] = 2;
  /// RefreshUpgradeData does the reverse.
  /// </summary>
  private int[,] GetUpgradeData() {
    int[,] upgradeData = new int[DATA_MAX, DATA_ITEM_MAX];

    for (int i = 0; i < DATA_MAX; i++) {
      for (int j = 0; j < DATA_ITEM_MAX; j++) {
        upgradeData[i, j] = data[i].skills[j].level;
      }
    }
    return upgradeData;
  }

  /// <summary>
  /// Overwrites any levels raised during a cancelled session with the saved values.
  /// </summary>
  private void RefreshUpgradeData() {
    for (int i = 0; i < DATA_MAX; i++) {
      for (int j = 0; j < DATA_ITEM_MAX; j++) {
        data[i].skills[j].level = PlayerData.KogasaSystemSaveData[i, j];
      }
    }
  }

  // Update is called once per frame
  void Update() {

  }
}
