using System.IO;
using System.Xml;
using UnityEngine;

/// <summary>
/// Holds the player's input bindings for the whole game: created once, kept across scenes, and
/// loaded from what UI_InControl saved into config.xml (/config/control).
/// </summary>
public class PlayerInputsManager : MonoBehaviour
{
    public static PlayerInputsManager instance;

    public PlayerInputs playerInputs;
    public bool isUsingJoystick;

    [Header("===键位设置界面===")]
    public KeyButton keyButton;
    public UI_InControl ui_keySetting;

    string filePath
    {
        get { return Application.dataPath + "/config.xml"; }
    }

    void Awake()
    {
        if (instance != null && instance != this)
        {
            // A scene loaded again brings its own copy: only its key setting screen is taken over.
            if (keyButton != null) instance.keyButton = keyButton;
            if (ui_keySetting != null) instance.ui_keySetting = ui_keySetting;
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);

        playerInputs = PlayerInputs.CreateWithDefaultBindings();
        LoadControl();
    }

    void LoadControl()
    {
        if (File.Exists(filePath))
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(filePath);
            XmlNode node = doc.SelectSingleNode("/config/control");
            if (node != null && node.InnerText != string.Empty)
            {
                playerInputs.Load(node.InnerText);
            }
        }
    }
}
