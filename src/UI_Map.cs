/*
 * Builds the level-select list. On Awake it hides locked levels and every button from the fifth
 * on, links the buttons for vertical key navigation and gives each one a click handler bound to
 * its index. A first click on a level copies that level's characters, ammo and death penalty into
 * the store and PlayerData, fills the info panel, points the loading panel at its scene and
 * animates the start button. Clicking the same button again while it is lastSelected opens the
 * store instead. OnInit and SetSelected drive the same path from code.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UI_Map : MonoBehaviour
{
    public List<Button> buttons;
    public UI_LevelInfoPanel infoPanel;
    public UI_WorldMapPanel worldMap;
    public UI_Store uiStore;
    public Button startButton;

    public GameObject lastSelected;

    StageLevelManager stageLevelManager
    {
        get
        {
            return StageLevelManager.instance();
        }
    }

    void Awake()
    {
        // Runs before the loop, so buttons hidden here still get their handlers and navigation.
        CheckLevelClear();
        for (int i = 0; i < buttons.Count; i++)
        {
            // OnEnter and OnClick each return a new delegate holding its own copy of i, so every
            // button reports its own index.
            EventTriggerListener.Get(buttons[i].gameObject).onSelect = OnEnter(i);
            buttons[i].onClick.AddListener(OnClick(i));

            //Setting up navigation
            Navigation customNav = new Navigation();
            customNav.mode = UnityEngine.UI.Navigation.Mode.Explicit;

            // The first button links only down, the last only up, and every other button both
            // ways.
            if (i == 0)
            {
                customNav.selectOnDown = buttons[i + 1];   //Top button down arrow navigation is the one right below it
            }
            else if (i == buttons.Count - 1)
            {
                customNav.selectOnUp = buttons[i - 1];
            }
            else
            {
                customNav.selectOnDown = buttons[i + 1];   //Down arrow navigation is the one right below it
                customNav.selectOnUp = buttons[i - 1];
            }

            buttons[i].navigation = customNav;
        }

    }

    private void CheckLevelClear()
    {
        // Iterates over levelList and indexes buttons by the same number, so buttons needs at
        // least one entry per level. A locked level hides its button, and from index 4 on buttons
        // are hidden whatever their lock state; ShowCanvas in UI_MapContent clamps its index to 3
        // to match.
        for (int i = 0; i < stageLevelManager.levelList.Count; i++)
        {
            buttons[i].gameObject.SetActive(!stageLevelManager.levelList[i].islocked);
            if(i >= 4)
            {
                buttons[i].gameObject.SetActive(false);
            }
        }
    }

    EventTriggerListener.VoidDelegate OnEnter(int buttonIndex)
    {
        return (GameObject gameObj) => 
        {
        };
    }

    UnityEngine.Events.UnityAction OnClick(int buttonIndex)
    {
        return () =>
        {
            // Matching lastSelected turns a second click on the already chosen level into opening
            // the store through StageLevelManager; a click on any other level takes the select
            // path below.
            if (lastSelected != null && lastSelected.GetInstanceID() == buttons[buttonIndex].gameObject.GetInstanceID())
            {
                stageLevelManager.uiStore.ShowStore();
            }
            else
            {
                // The first two level buttons give the start button one label, and all later
                // buttons give it another.
                if (buttonIndex < 2)
                {
                    startButton.GetComponentInChildren<Text>().text = "开始游戏";
                }
                else
                {
                    startButton.GetComponentInChildren<Text>().text = "确认";
                }
                stageLevelManager.loadingPanel.nowSelectedLevel = buttonIndex;
                lastSelected = buttons[buttonIndex].gameObject;
                // The level's fixed main and sub characters and ammo overwrite whatever the store
                // held.
                uiStore.mainCh = stageLevelManager.levelList[buttonIndex].mainCharacter;
                uiStore.subCh = stageLevelManager.levelList[buttonIndex].subCharacter;
                uiStore.mainAmmo = stageLevelManager.levelList[buttonIndex].mainAmmo;
                uiStore.subAmmo = stageLevelManager.levelList[buttonIndex].subAmmo;
                // The level's own pair replaces any pick, so the spend on an earlier pick goes too.
                uiStore._costPoint[0] = 0;
                uiStore._costPoint[1] = 0;
                PlayerData.DeathPenaltyPoint = stageLevelManager.levelList[buttonIndex].deathPenaltyPoint;
                RefreshLevelInfoPanel(stageLevelManager.levelList[buttonIndex]);
                ShowStartButton();
            }
        };
    }

    public void OnInit(int index)
    {
        OnClick(index).Invoke();
        ShowStartButton();
    }

    private void RefreshLevelInfoPanel(LevelInfo info)
    {
        infoPanel.collection.SetActive(true);
        infoPanel.start.SetActive(true);
        
        infoPanel.locationTitle.text = info.locationName;
        infoPanel.locationText.text = info.locationDescription;
        infoPanel.levelImage.sprite = info.levelImageSprite;
        infoPanel.levelTitle.text = info.levelName;
        infoPanel.levelText.text = info.levelDescription;
        if(info.showPiece)
        {
            infoPanel.collection.gameObject.SetActive(true);
        }
        else
        {
            infoPanel.collection.gameObject.SetActive(false);
        }
 
        infoPanel.collectionCount = info.pieceNumber;
        // A penalty of zero or below hides the penalty object, though its text is still updated
        // below.
        if(info.deathPenaltyPoint <= 0)
        {
            infoPanel.deathPenaltyObj.SetActive(false);

        }
        else
        {
            infoPanel.deathPenaltyObj.SetActive(true);
        }
        infoPanel.deathPenaltyPoint.text = info.deathPenaltyPoint.ToString();
        // This is how the loading panel gets the scene name it loads when shown.
        stageLevelManager.loadingPanel.levelToLoad = info.sceneName;
        infoPanel.showingChapter = false;
    }

    void ShowStartButton()
    {
        infoPanel.start.GetComponent<Animator>().enabled = true;
        // If the start button is already in its Show state it plays HideShow, otherwise it plays
        // Show.
        if (infoPanel.start.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Show"))
        {
            infoPanel.start.GetComponent<Animator>().Play(Animator.StringToHash("HideShow"));
        }
        else
        {
            infoPanel.start.GetComponent<Animator>().Play(Animator.StringToHash("Show"));
        }
    }

    public void ResetLastSelected()
    {
        lastSelected = null;
    }

    public void SetSelected()
    {
        // Takes the first active button in list order, runs it through OnInit and gives it
        // keyboard focus; if no button is active, nothing is selected.
        for (int i = 0; i < buttons.Count; i++)
        {
            if (buttons[i].gameObject.activeSelf)
            {
                OnInit(i);
                EventSystem.current.SetSelectedGameObject(buttons[i].gameObject);
                break;
            }
        }
    }
}
