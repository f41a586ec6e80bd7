/*
 * Runs a character purchase panel. Opening it pauses all units, hides the game UI behind this
 * panel's camera and canvas, and copies the player's points and character lists into local state.
 * RefreshContent builds one button per configured item from a hidden template. Each button is
 * locked, owned or purchasable depending on which copied list holds its character type. A purchase
 * needs two clicks on the same button and a modal confirmation, and it changes only the local
 * copies. ConfirmButtonEvent writes the staged cost and lists back to PlayerData and saves them,
 * while cancel just closes the panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;
using UnityEngine.EventSystems;
using System;

public class UI_IkuSystem : MonoBehaviour {
  [Serializable]
  public struct IkuItem {
    public CharacterType ChType;
    public Sprite icon;
    public float cost;
    public string title;
    public string content;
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
  public GameObject itemTpl;
  public Transform contentTransform;
  /// <summary>
  /// Points still spendable this session: starts at PlayerData.Point and drops with each staged
  /// purchase, so affordability checks count earlier buys that are not yet paid.
  /// </summary>
  private float currentPoint;
  private float costedPoint;
  /// <summary>
  /// Button clicked last; a second click on this same button is what opens the purchase modal.
  /// </summary>
  private GameObject selectedObj;

  // outline object
  public GameObject selectedOutlineObj;
  /// <summary>
  /// The one outline instance, created lazily from selectedOutlineObj and moved between buttons.
  /// </summary>
  private GameObject _selectedOutlineObj;

  public List<IkuItem> itemList = new List<IkuItem>();

  private List<CharacterType> allowCharacterList = new List<CharacterType>();
  private List<CharacterType> unlockCharacterList = new List<CharacterType>();

  // Use this for initialization
  void Start() {
    // The template stays as an inactive child of contentTransform; RefreshContent skips it when
    // clearing and activates each clone.
    itemTpl.SetActive(false);

    // confim button
    confirmBtn.onClick.AddListener(ConfirmButtonEvent);
    // cancel button
    cancelBtn.onClick.AddListener(CancelButtonEvent);

    // set button state
    modal.addBtnClickAudio(confirmBtn, cancelBtn);
  }

  /// <summary>
  /// Unity calls OnEnable before Start, so enabling this object opens the panel, and on the first
  /// enable this happens before the listeners in Start are attached.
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

    // The panel becomes interactable and gives focus to the cancel button only after the 0.2
    // second fade-in finishes.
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

    // These are copies, so staged purchases leave PlayerData untouched until confirm assigns them
    // back; cancelling discards them because the next ShowUI copies again.
    allowCharacterList = new List<CharacterType>();
    foreach (var item in PlayerData.allowCharacterList) {
      allowCharacterList.Add(item);
    }

    unlockCharacterList = new List<CharacterType>();
    foreach (var item in PlayerData.unlockCharacterList) {
      unlockCharacterList.Add(item);
    }

    RefreshContent();
  }

  public void HideUI() {
    // Mirrors ShowUI: units are unpaused and the game UI restored only once the 0.2 second
    // fade-out completes.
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
    // costedPoint is the sum of all purchases staged since ShowUI, e.g. two buys of 100 and 50
    // take 150 here; it is cleared once paid, so a second press during the fade-out takes nothing.
    PlayerData.Point -= costedPoint;
    costedPoint = 0;

    // change and save point
    SaveLoad.SetPoint();

    PlayerData.allowCharacterList = allowCharacterList;
    PlayerData.unlockCharacterList = unlockCharacterList;

    SaveLoad.SetIkuSystemListData(true);
    SaveLoad.SetIkuSystemListData(false);

    HideUI();
  }

  /// <summary>
  /// Captures a copy of the item so each button shows its own text; the cost is truncated, so 99.9
  /// shows as 99.
  /// </summary>
  private UnityAction ShowInfo(IkuItem item) {
    return () => {
      infoTitle.text = item.title;
      infoContent.text = item.content;
      infoPrice.text = ((int)item.cost).ToString();
    };
  }

  private void RefreshInfo() {
    infoTitle.text = string.Empty;
    infoContent.text = string.Empty;
    infoPrice.text = 0.ToString();
  }

  private void RefreshContent() {
    RefreshInfo();
    infoPoint.text = ((int)PlayerData.Point).ToString();

    // Shows the staged total beside the balance, e.g. Point 500 with 120 staged gives "500 - 120"
    // with 120 in red.
    if (costedPoint > 0) {
      infoPoint.text = ((int)PlayerData.Point).ToString() + " - <color=red>" + (int)costedPoint + "</color>";
    }

    // clear content child
    for (int i = 0; i < contentTransform.childCount; i++) {
      var child = contentTransform.GetChild(i).gameObject;
      if (child != itemTpl) {
        Destroy(child);
      }
    }

    var unlockList = new List<GameObject>();
    var allowList = new List<GameObject>();
    var lockList = new List<GameObject>();

    for (int i = 0; i < itemList.Count; i++) {
      var item = itemList[i];
      var newItem = Instantiate(itemTpl);

      newItem.SetActive(true);

      lockList.Add(newItem);

      newItem.transform.SetParent(contentTransform);
      // Every button gets ShowInfo; the allow and unlock checks below can each add a second
      // listener.
      var button = newItem.GetComponentInChildren<Button>();
      button.onClick.AddListener(ShowInfo(item));

      modal.addBtnClickAudio(button);

      // set lock as default
      button.interactable = false;
      button.targetGraphic.color = Color.black;

      button.GetComponent<Image>().sprite = item.icon;
      newItem.name = "Lock";

      // allow item
      if (allowCharacterList.Exists(x => x == item.ChType)) {
        button.interactable = true;
        button.targetGraphic.color = Color.white;
        allowList.Add(newItem);
        lockList.Remove(newItem);
        newItem.name = "Allow";
        button.onClick.AddListener(SetSelected(newItem, item));
      }

      // unlock item
      if (unlockCharacterList.Exists(x => x == item.ChType)) {
        button.interactable = true;
        button.targetGraphic.color = Color.white;
        unlockList.Add(newItem);
        lockList.Remove(newItem);
        newItem.name = "Unlock";
        button.onClick.AddListener(CostPoint(newItem, item));

        SetButtonMask(button.transform, unlockMask);
      }
    }
  }

  /// <summary>
  /// Used for owned items: a click moves the outline to this button, and clicking the already
  /// selected one does nothing.
  /// </summary>
  private UnityAction SetSelected(GameObject thisObj, IkuItem itemData) {
    return () => {
      if (selectedObj == thisObj) {
      } else {
        selectedObj = thisObj;
        SetButtonSelected(thisObj.GetComponentInChildren<Button>().transform);
      }
    };
  }

  /// <summary>
  /// The first click selects and outlines the button; a second click opens a modal that confirms
  /// through _Cost only when currentPoint covers the cost. With currentPoint 150 and cost 200, it
  /// opens an information modal whose callback is VoidFun.
  /// </summary>
  private UnityAction CostPoint(GameObject thisObj, IkuItem itemData) {
    return () => {
      if (selectedObj == thisObj) {
        if (currentPoint >= itemData.cost) {
          modal.Modal(_Cost(itemData)).SetTitle(itemData.title).SetContent("购买此角色将" + "\n花费<color=red>" + itemData.cost + "</color>蓝P点！");
        } else {
          modal.Modal(VoidFun).SetTitle(itemData.title).SetContent("购买角色将花费<color=red>" + itemData.cost + "</color>蓝P点！" + "\n你身上点数不够升级！");
        }
      } else {
        selectedObj = thisObj;
        SetButtonSelected(thisObj.GetComponentInChildren<Button>().transform);
      }
    };
  }

  /// <summary>
  /// Stages a purchase. With 300 points and a cost of 120, costedPoint becomes 120 and currentPoint
  /// 180. The type then moves from the unlock list to the allow list, and the rebuild shows the
  /// item as owned.
  /// </summary>
  private UnityAction _Cost(IkuItem itemData) {
    return () => {
      // add point cost memory
      costedPoint += itemData.cost;
      currentPoint -= itemData.cost;

      allowCharacterList.Add(itemData.ChType);
      unlockCharacterList.Remove(itemData.ChType);


      RefreshContent();
    };
  }

  /// <summary>
  /// Replaces every child of the button with a clone of mask; SetParent keeps world position, so
  /// the template's localPosition and sizeDelta are copied afterwards to restore its layout.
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
  /// Reparents the single outline with worldPositionStays false so it keeps its local layout on
  /// each button. Unity's null check treats a destroyed outline as null, so once a rebuild destroys
  /// the button holding it, a new outline is instantiated.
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
  /// No-op callback for modals that only inform.
  /// </summary>
  private void VoidFun() { }

  // Update is called once per frame
  void Update() {
  }
}
