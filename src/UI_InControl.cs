/*
 * Key-rebinding screen built on InControl. Start pairs ten rebindable buttons with their
 * PlayerInputs actions and gives each a click handler that listens for a replacement of the
 * action's first binding. Update rewrites every label from the current first binding each frame,
 * so a finished rebind shows without a callback. The back button writes the serialized bindings
 * into config.xml before clearing highlights, and the default button resets bindings first.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine;
using UnityEngine.UI;
using InControl;

public class UI_InControl : MonoBehaviour
{
    PlayerInputsManager playerInputsManager;
    PlayerInputs playerInputs;

    public Button up;
    public Button down;
    public Button left;
    public Button right;
    public Button dash;
    public Button melee;
    public Button action;
    public Button switchCharacter;
    public Button pause;
    public Button fire;
    public Button bomb;
    public Button zoom;
    public Button setDefaultButton;
    public Button backButton;
    /// <summary>
    /// Parallel to actionList: entry i of each belongs together, since SetButtonDefault walks both
    /// with one index, so a new button needs its action at the same position.
    /// </summary>
    List<Button> buttonList = new List<Button>();
    List<PlayerAction> actionList = new List<PlayerAction>();

    string filePath
    {
        get { return Application.dataPath + "/config.xml"; }
    }
    /// <summary>
    /// Current bindings as the string playerInputs.Save returns, read fresh each time it is used.
    /// </summary>
    string saveData
    {
        get { return playerInputs.Save(); }
    }
    void Start()
    {
        playerInputsManager = PlayerInputsManager.instance;
        playerInputs = playerInputsManager.playerInputs;
        buttonList.Add(up);
        buttonList.Add(down);
        buttonList.Add(left);
        buttonList.Add(right);
        buttonList.Add(dash);
        buttonList.Add(melee);
        buttonList.Add(action);
        buttonList.Add(switchCharacter);
        buttonList.Add(zoom);
        buttonList.Add(bomb);

        actionList.Add(playerInputs.Up);
        actionList.Add(playerInputs.Down);
        actionList.Add(playerInputs.Left);
        actionList.Add(playerInputs.Right);
        actionList.Add(playerInputs.Dash);
        actionList.Add(playerInputs.Melee);
        actionList.Add(playerInputs.Action);
        actionList.Add(playerInputs.Switch);
        actionList.Add(playerInputs.Zoom);
        actionList.Add(playerInputs.Bomb);

        // Pause and fire get labels in Update but no rebind handler.
        up.onClick.AddListener(ChangeKeySet(playerInputs.Up, up));
        down.onClick.AddListener(ChangeKeySet(playerInputs.Down, down));
        left.onClick.AddListener(ChangeKeySet(playerInputs.Left, left));
        right.onClick.AddListener(ChangeKeySet(playerInputs.Right, right));
        dash.onClick.AddListener(ChangeKeySet(playerInputs.Dash, dash));
        melee.onClick.AddListener(ChangeKeySet(playerInputs.Melee, melee));
        action.onClick.AddListener(ChangeKeySet(playerInputs.Action, action));
        switchCharacter.onClick.AddListener(ChangeKeySet(playerInputs.Switch, switchCharacter));
        zoom.onClick.AddListener(ChangeKeySet(playerInputs.Zoom, zoom));
        bomb.onClick.AddListener(ChangeKeySet(playerInputs.Bomb, bomb));

        // UnityEvent listeners run in the order added, so bindings reset before highlights clear,
        // and back saves before it cancels any pending listen.
        setDefaultButton.onClick.AddListener(playerInputs.Reset);
        setDefaultButton.onClick.AddListener(SetButtonDefault);
        backButton.onClick.AddListener(UpdateControl);
        backButton.onClick.AddListener(SetButtonDefault);

        PlayerData.CreateSettingXml();
    }

    /// <summary>
    /// Labels refresh every frame, so a rebind made by InControl appears as soon as it lands.
    /// </summary>
    void Update()
    {
        up.GetComponentInChildren<Text>().text = FindSetableBinding(playerInputs.Up).Name;
        down.GetComponentInChildren<Text>().text = FindSetableBinding(playerInputs.Down).Name;
        left.GetComponentInChildren<Text>().text = FindSetableBinding(playerInputs.Left).Name;
        right.GetComponentInChildren<Text>().text = FindSetableBinding(playerInputs.Right).Name;
        dash.GetComponentInChildren<Text>().text = FindSetableBinding(playerInputs.Dash).Name;
        melee.GetComponentInChildren<Text>().text = FindSetableBinding(playerInputs.Melee).Name;
        action.GetComponentInChildren<Text>().text = FindSetableBinding(playerInputs.Action).Name;
        switchCharacter.GetComponentInChildren<Text>().text = FindSetableBinding(playerInputs.Switch).Name;
        pause.GetComponentInChildren<Text>().text = playerInputs.Pause.Bindings[0].Name;
        fire.GetComponentInChildren<Text>().text = playerInputs.Fire.Bindings[0].Name;
        bomb.GetComponentInChildren<Text>().text = playerInputs.Bomb.Bindings[0].Name;

        zoom.GetComponentInChildren<Text>().text = playerInputs.Zoom.Bindings[0].Name;
       

    }

    /// <summary>
    /// Builds a click handler bound to one action and its button. Clearing all highlights and
    /// listens first keeps one rebind active at a time; navigation events and the keyButton hotkey
    /// are switched off so the pressed key does not also drive the UI, and the button turns orange
    /// while InControl waits for input to replace the first binding.
    /// </summary>
    UnityEngine.Events.UnityAction ChangeKeySet(PlayerAction playerAction, Button thisButton)
    {
        return () =>
        {
            SetButtonDefault();
            UnityEngine.EventSystems.EventSystem.current.sendNavigationEvents = false;
            thisButton.targetGraphic.color = new Color(246f / 255, 179f / 255, 119f / 255);
            PlayerInputsManager.instance.keyButton.enableHotkey = false;
            playerAction.ListenForBindingReplacing(FindSetableBinding(playerAction));

        };
    }
    /// <summary>
    /// Linear search by name; returns the first match, or null when none matches.
    /// </summary>
    PlayerAction FindPlayerInputByName(PlayerInputs playerInputs,string name)
    {
        PlayerAction tpl = null;
        for(int i = 0; i < playerInputs.Actions.Count; i++)
        {
            if(playerInputs.Actions[i].Name==name){
                tpl = playerInputs.Actions[i];
                break;
            }
        }
        return tpl;
    }
    /// <summary>
    /// Returns the action's first binding, or null when it has none; the loop exits on its first
    /// pass.
    /// </summary>
    BindingSource FindSetableBinding(PlayerAction playerAction)
    {
        BindingSource tpl = null;
        for (int i = 0; i < playerAction.Bindings.Count; i++)
        {
            if (i == 0){
                tpl = playerAction.Bindings[i];
                break;
            }
         
        }
        return tpl;
    }
    /// <summary>
    /// Restores white on each rebindable button and cancels any pending listen; needs both lists to
    /// be the same length.
    /// </summary>
    void SetButtonDefault()
    {
        for (int i = 0; i < buttonList.Count; i++)
        {
            buttonList[i].targetGraphic.color = new Color(1f, 1f, 1f);
            actionList[i].StopListeningForBinding();
        }
    }
    void ExitSetting()
    { }
    /// <summary>
    /// When config.xml exists, replaces the matched control element's text with the saved bindings
    /// and writes the file back; the dictionary refresh runs either way.
    /// </summary>
    public void UpdateControl()
    {
        if (File.Exists(filePath))
        {
            string element = "/config/";
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(filePath);
            // The joined path is /config//control, whose // matches a control element at any depth
            // below config.
            string target = element + "/control";
           
            XmlNode dataNode = xmlDoc.SelectSingleNode(target);
            dataNode.InnerText = saveData;
            xmlDoc.Save(filePath);
        }
        StringUtility.SetDict();
    }
}
