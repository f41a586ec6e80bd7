/*
 * Keeps game progress, points, pieces, menu start state and two skill grids in static fields, and
 * manages a config.xml holding control bindings and three volume levels. The static constructor
 * runs before any static field or method is first used: it writes the config file if absent, loads
 * the save through SaveLoad, then sets the default menu state and the two starting characters. At
 * level start, LoadOnLevelStart first fills the Byakuren and Kogasa proxy grids with delegates
 * that write to components on the PlayerSystem instance, then feeds each saved value into its
 * delegate. The volume properties read or rewrite the XML file on every access and keep no cached
 * copy.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Xml;
using System.IO;
using System;

/// <summary>
/// Every member is static, so all scenes share one copy of this data, filled from the save by the
/// static constructor below.
/// </summary>
[System.Serializable]
public static class PlayerData {
    // name : player progress
    // initial : check if the save file exist, true = have already saved
    // levelProgress : saving the number of finished level (c# 从0开始数)
    // point : the number of points the payer possess(type is float)
    // allPiece : a bool array to determine whether player has already own the piece from levels to skill unlocking
    #region URD varibles 

    // Kogasa System Data max, indicates the level player unlock kogasa attacks to equip upon the characters
    public const int KOGASA_SYSTEM_DATA_MAX = 11;
    /// <summary>
    /// Two slots per row: in InitKogasaSystemProxy column 0 drives a weapon's upgradelevel_1 and
    /// column 1 its upgradelevel_2. Both constants size the Kogasa save and proxy grids, so
    /// changing either means adding or removing delegates to match.
    /// </summary>
    public const int KOGASA_SYSTEM_DATA_ITEM_MAX = 2;
    #endregion

    // save player progression during the game
    public static int LevelProgress;

    // save player point used for chest unlcok
    public static float Point;

	/// <summary>
	/// Scans Piece in full on each read and counts the true entries; for example Piece {true,
	/// false, true} gives 2. Piece must already be loaded, which LoadSaveData does from the static
	/// constructor.
	/// </summary>
	public static int PieceCount {
		get{
			int count = 0;
			for (int i = 0;i < Piece.Length;i++) {
				if (Piece [i]) {
					count++;	
				}
			}
			return count;
		}
	}

    // save the piece the player owns
    public static List<int> tempPiece;
	/// <summary>
	/// Replaced wholesale by LoadSaveData from SaveLoad.GetAllPiece, so its length is whatever the
	/// save supplies; tempPiece above is reset to an empty list on each load.
	/// </summary>
	public static bool[] Piece;

    // quick start menu scene state
    #region menu state
    public static MenuSceneInitial.MenuState menuState;
    /// <summary>
    /// Only cases 1 to 3 of ChangeMenuInitSetting write mapState and menuInitLevel; every other
    /// case leaves them as an earlier call set them.
    /// </summary>
    public static MenuSceneInitial.MapState mapState;
    /// <summary>
    /// Preselected map level index: 0, 1 or 2 for menu states 1, 2 and 3.
    /// </summary>
    public static int menuInitLevel;
	/// <summary>
	/// Write-only: assigning it runs ChangeMenuInitSetting, and with no getter the choice can only
	/// be read back through menuState, mapState and menuInitLevel.
	/// </summary>
	public static int menuInitState {

		set {
			ChangeMenuInitSetting (value);
		}
	}

    /// <summary>
    /// Two character slots, set by the static constructor to TENSHI at index 0 and CIRNO at index
    /// 1; LevelInitChAmmo below pairs with it index for index.
    /// </summary>
    public static CharacterType[] LevelInitCh = new CharacterType [2];
    /// <summary>
    /// Both ammo values start at 0, set again to 0f in the static constructor.
    /// </summary>
    public static float[] LevelInitChAmmo = new float [2];
    public static float DeathPenaltyPoint = 0;
    #endregion


    // Byakuren System Data, indicate whether the player has unloced skill
    public static bool[,] ByakurenSystemSaveData = new bool[5, 3];
    // Initialize Byakuren System Proxy with length equal to skill unlock data
    public static ByakurenSystemProxy[,] byakurenSystemProxy = new ByakurenSystemProxy[5, 3]; 

    /// <summary>
    /// Holds one level per slot, which the proxy delegates read as 0, 1 or 2; this empty 11 by 2
    /// array is replaced by the one SaveLoad returns when the static constructor runs.
    /// </summary>
    public static int[,] KogasaSystemSaveData = new int [KOGASA_SYSTEM_DATA_MAX, KOGASA_SYSTEM_DATA_ITEM_MAX];

    /// <summary>
    /// Entries stay null until InitKogasaSystemProxy runs, and each run builds new proxy objects in
    /// place of the old ones.
    /// </summary>
    public static KogasaSystemProxy[,] kogasaSystemProxy = new KogasaSystemProxy[KOGASA_SYSTEM_DATA_MAX, KOGASA_SYSTEM_DATA_ITEM_MAX];

    // Iku system
    public static List<CharacterType> allowCharacterList = new List<CharacterType>();
    /// <summary>
    /// Both Iku lists come from SaveLoad.GetIkuSystemListData, with true for allowCharacterList and
    /// false for this one; the empty lists here are replaced on load.
    /// </summary>
    public static List<CharacterType> unlockCharacterList = new List<CharacterType>();


    // xml file default path
    public static string filePath {
        // Built afresh on every read from Application.dataPath, so the config file sits inside the
        // folder Unity reports as the game's data path.
        get { return Application.dataPath + "/config.xml"; }
    }

    // player setting
    #region setting

    public static float masterVolume {
        // Each get loads and parses the whole file, so the value matches what is on disk; reading
        // it every frame costs a file load each time.
        get { return LoadAudioData("master"); }
        // Each set rewrites the whole file; when the file does not exist the value is dropped
        // without any message.
        set { UpdateAudio("master", value); }
    }

    public static float bgmVolume {
        // Same read and write pattern as masterVolume, against the bgm element.
        get { return LoadAudioData("bgm");}
        set { UpdateAudio("bgm", value); }
    }

    public static float sfxVolume {
        // Same pattern again, against the sfx element.
        get { return LoadAudioData("sfx"); }
        set { UpdateAudio("sfx", value); }
    }

    #endregion

    #region api

    /// <summary>
    /// Order matters: when the file is absent, CreateSettingXml reads PlayerInputsManager.instance,
    /// so that instance must exist before this class is first used; LoadSaveData must then fill the
    /// save fields before anything reads them.
    /// </summary>
    static PlayerData() {
        CreateSettingXml();
        LoadSaveData();
		// State 0 selects MenuState.Default in ChangeMenuInitSetting and leaves mapState and
		// menuInitLevel at their default values.
		menuInitState = 0;
        LevelInitCh[0] = CharacterType.TENSHI;
        LevelInitCh[1] = CharacterType.CIRNO;
        LevelInitChAmmo[0] = 0f;
        LevelInitChAmmo[1] = 0f;

    }

    // building skill proxy, skill init and load bool value of skills to actual using skills
    public static void LoadOnLevelStart()
    {
        // Init must come before Load: the Load methods call setProxy on every grid entry, and
        // those entries are created only by the Init methods. Each call rebuilds both grids, so
        // the delegates act on the PlayerSystem instance current at this call.
        InitByakurenSystemProxy();
        InitKogasaSystemProxy();

        LoadByakurenSystem();
        LoadKogasaSystem();

    }

    /// <summary>
    /// Loops over the saved grid by its own dimensions and hands each flag to the proxy at the same
    /// index, so the array SaveLoad returns must be no larger than the 5 by 3 proxy grid.
    /// </summary>
    public static void LoadByakurenSystem()
    {
        for (int i = 0; i < ByakurenSystemSaveData.GetLength(0); i++)
        {
            for (int j = 0; j < ByakurenSystemSaveData.GetLength(1); j++)
            {
                // True applies the boosted value and false applies the base value, so every slot
                // is set explicitly, locked ones included.
                byakurenSystemProxy[i, j].setProxy(ByakurenSystemSaveData[i, j]);
            }
        }
    }

    /// <summary>
    /// Unlike LoadByakurenSystem it loops by the constants, so the array loaded into
    /// KogasaSystemSaveData must be at least 11 by 2.
    /// </summary>
    public static void LoadKogasaSystem()
    {
        for (int i = 0; i < PlayerData.KOGASA_SYSTEM_DATA_MAX; i++)
        {
            for (int j = 0; j < KOGASA_SYSTEM_DATA_ITEM_MAX; j++)
            {
                // Each stored level goes to the delegate at the same index, which maps 0, 1 and 2
                // to UpgradeOne, UpgradeTwo and UpgradeThree and logs an error for anything else.
                kogasaSystemProxy[i, j].setProxy(KogasaSystemSaveData[i, j]);
            }
        }
    }


	// load player save data after start menu scene initially 
	public static void LoadSaveData() {
		// Each field is overwritten with what SaveLoad returns, so calling this again discards
		// in-memory changes to progress, points, pieces and skill data.
		LevelProgress = SaveLoad.GetLevelProgress ();
		Point = SaveLoad.GetPoint ();
		Piece = SaveLoad.GetAllPiece();
		// tempPiece starts empty after every load.
		tempPiece = new List<int> ();

        // The skill grids are plain data at this point; the player's components are only changed
        // when LoadOnLevelStart pushes them through the proxies.
        ByakurenSystemSaveData = SaveLoad.GetSkill();
        KogasaSystemSaveData = SaveLoad.GetKogasaSystemData();
        // The argument chooses the list: true for the allowed list, false for the unlocked one.
        allowCharacterList = SaveLoad.GetIkuSystemListData(true);
        unlockCharacterList = SaveLoad.GetIkuSystemListData(false);
        
	}

	// in pause menu, player has choice to delete the save data and then create new one for new round 
	public static void ResetSaveData() {
		// Only rewrites the save through SaveLoad; the static fields keep their current values
		// until LoadSaveData runs again.
		SaveLoad.CreateNewSave ();
		Debug.Log ("Reset Save O!!!");
	}
    #endregion

    #region func
    // external should call property to set the type of playing round
	public static void ChangeMenuInitSetting(int state) {
		// Worked example: state 2 gives ShowMap, SelectLevel and menuInitLevel 1. Cases 0 and -1
		// and any unlisted value such as 4 or -2 change only menuState, so mapState and
		// menuInitLevel keep what an earlier call set.
		switch (state){
		case 0:		// kogasa level : normal map select
			menuState = MenuSceneInitial.MenuState.Default;
            break;
		case 1:		// tenshi level
			menuState = MenuSceneInitial.MenuState.ShowMap;
			mapState = MenuSceneInitial.MapState.SelectLevel;
			menuInitLevel = 0;
			break;
		case 2:		// cirno level
			menuState = MenuSceneInitial.MenuState.ShowMap;
			mapState = MenuSceneInitial.MapState.SelectLevel;
			menuInitLevel = 1;
			break;
		case 3:		// reisen level
			menuState = MenuSceneInitial.MenuState.ShowMap;
			mapState = MenuSceneInitial.MapState.SelectLevel;
			menuInitLevel = 2;
                break;
		case -1:		// game ending
			menuState = MenuSceneInitial.MenuState.End;
			break;
		default:
			menuState = MenuSceneInitial.MenuState.Default;
			break;
		}

	}

	// xml for saving player slider value
	public static void CreateSettingXml() {
		// Writes only when the file is missing, so an existing file keeps its saved bindings and
		// volumes; fresh defaults come back only after the file is removed.
		if (!File.Exists(filePath))
        {
            XmlDocument doc = new XmlDocument();

            // The declaration is appended first, since XML allows it only at the start of the
            // document.
            XmlNode declearation = doc.CreateXmlDeclaration("1.0", "utf-8", null);
            doc.AppendChild(declearation);

            XmlElement config = doc.CreateElement("config");

            XmlElement control = doc.CreateElement("control");
            // Stores the current bindings as the text playerInputs.Save() returns, which needs
            // PlayerInputsManager.instance to be set up by this point.
            control.InnerText = PlayerInputsManager.instance.playerInputs.Save();

            XmlElement audio = doc.CreateElement("audio");

            XmlElement master = doc.CreateElement("master");
            // Volumes are stored as text and start at 100, so on a new file masterVolume reads
            // back 100f.
            master.InnerText = "100";
            XmlElement bgm = doc.CreateElement("bgm");
            bgm.InnerText = "100";
            XmlElement sfx = doc.CreateElement("sfx");
            sfx.InnerText = "100";

            audio.AppendChild(master);
            audio.AppendChild(bgm);
            audio.AppendChild(sfx);

            config.AppendChild(control);
            config.AppendChild(audio);
            // The root is attached last, after its children are in place; doc.Save then writes the
            // whole tree to filePath.
            doc.AppendChild(config);
            doc.Save(filePath);

            Debug.Log("Create config.xml OK!");
        }
    }

	/// <summary>
	/// Returns 0 when the file is missing, because dataText keeps its preset "0". When the file
	/// exists the element must be present: SelectSingleNode returns null for no match, and reading
	/// InnerText on null throws.
	/// </summary>
	private static float LoadAudioData(string node){
		string dataText = "0";
        if (File.Exists(filePath))
        {
            string rootName = "/config/";
            XmlDocument doc = new XmlDocument();
            doc.Load(filePath);
            // rootName ends in a slash, so for "master" the path is /config//audio/master; the //
            // step matches an audio element at any depth under config, which finds the layout
            // CreateSettingXml writes.
            string xmlName = rootName + "/audio/" + node;
            XmlNode audioNode = doc.SelectSingleNode(xmlName);
            dataText = audioNode.InnerText;
        }
        // float.Parse throws on text that is not a number, for example a value edited by hand in
        // the file.
        return float.Parse(dataText);
	}

	/// <summary>
	/// Loads, edits and saves the whole document on each call; nothing happens when the file is
	/// missing, and a missing element throws as in LoadAudioData.
	/// </summary>
	private static void UpdateAudio(string node, float value){
		 if (File.Exists(filePath))
        {
            string rootName = "/config/";
            XmlDocument doc = new XmlDocument();
            doc.Load(filePath);
            string xmlName = rootName + "/audio/" + node;
            XmlNode audioNode = doc.SelectSingleNode(xmlName);
            audioNode.InnerText = value.ToString();
			// Saving the whole loaded document writes the control bindings and the other volumes
			// back as they were.
			doc.Save(filePath);
        }	
	}

    /// <summary>
    /// Rows group related upgrades and each row has three slots; every delegate writes one
    /// component field, a boosted value when on and a base value when off, so applying false undoes
    /// an earlier true.
    /// </summary>
    private static void InitByakurenSystemProxy()
    {
        // Every delegate captures ps, so it acts on the PlayerSystem instance current at init
        // time. Each call looks its component up again on ps.gameObject, so that component must be
        // attached there.
        PlayerSystem ps = PlayerSystem.instance;

        for (int i = 0; i < byakurenSystemProxy.GetLength(0); i++)
        {
            for (int j = 0; j < byakurenSystemProxy.GetLength(1); j++)
            {
                // New proxies replace any built by an earlier call, which drops delegates tied to
                // a previous PlayerSystem.
                byakurenSystemProxy [i, j] = new ByakurenSystemProxy();
            }
        }
        // Player equipt Resistance Amulet Set skill
        #region Skill1
        byakurenSystemProxy[0, 0].setProxy = delegate(bool on)
        {
            if (on)
            {
                ps.gameObject.GetComponent<DropItemWhenHit>().functionEnabled = true;
            }
            else
            {
                ps.gameObject.GetComponent<DropItemWhenHit>().functionEnabled = false;
            }
        };

        byakurenSystemProxy[0, 1].setProxy = delegate (bool on) {
            if (on)
            {
                // Ranged reduction is 0.1 when on and 0 when off; the melee slot below uses 0.25
                // instead.
                ps.gameObject.GetComponent<Unit>().rangedDamagedReduce = 0.1f;
            }
            else
            {
                ps.gameObject.GetComponent<Unit>().rangedDamagedReduce = 0f;
            }
        };

        byakurenSystemProxy[0, 2].setProxy = delegate (bool on)
        {
            if (on)
            {
                ps.gameObject.GetComponent<Unit>().meleeDamageReduce = 0.25f;
            }
            else
            {
                ps.gameObject.GetComponent<Unit>().meleeDamageReduce = 0f;
            }
        };

        #endregion

        #region Skill2
        byakurenSystemProxy[1, 0].setProxy = delegate (bool on)
        {
            if (on)
            {
                ps.gameObject.GetComponent<DropItemByTime>().functionEnabled = true;
            }
            else
            {
                ps.gameObject.GetComponent<DropItemByTime>().functionEnabled = false;
            }
        };

        byakurenSystemProxy[1, 1].setProxy = delegate (bool on)
        {
            if (on)
            {
                // When on, dpRechargeSpeed rises from 40 to 100, two and a half times the base
                // rate.
                ps.gameObject.GetComponent<Unit>().dpRechargeSpeed = 100f;
            }
            else
            {
                ps.gameObject.GetComponent<Unit>().dpRechargeSpeed = 40f;
            }
        };

        byakurenSystemProxy[1, 2].setProxy = delegate (bool on)
        {
            if (on)
            {
                // When on, dpRechargeTime falls from 5 to 4.5, a tenth shorter.
                ps.gameObject.GetComponent<Unit>().dpRechargeTime = 4.5f;
            }
            else
            {
                ps.gameObject.GetComponent<Unit>().dpRechargeTime = 5f;
            }
        };
        #endregion

        #region Skill3
        byakurenSystemProxy[2, 0].setProxy = delegate (bool on)
        {
            if (on)
            {
                ps.gameObject.GetComponent<DropBombByTime>().functionEnabled = true;
            }
            else
            {
                ps.gameObject.GetComponent<DropBombByTime>().functionEnabled = false;
            }
        };

        byakurenSystemProxy[2, 1].setProxy = delegate (bool on)
        {
            if (on)
            {
                // When on, actionRecoverySpeed is 1.5 against a base of 1, half again as fast.
                ps.gameObject.GetComponent<PlayerActionBar>().actionRecoverySpeed = 1.5f;
            }
            else
            {
                ps.gameObject.GetComponent<PlayerActionBar>().actionRecoverySpeed = 1f;
            }
        };

        byakurenSystemProxy[2, 2].setProxy = delegate (bool on)
        {
            if (on)
            {
                // When on, actionMaxValue doubles from 10 to 20.
                ps.gameObject.GetComponent<PlayerActionBar>().actionMaxValue = 20f;
            }
            else
            {
                ps.gameObject.GetComponent<PlayerActionBar>().actionMaxValue = 10f;
            }
        };
        #endregion

        #region Other Skill
        // Rows 3 and 4 get empty delegates, so their saved flags load without effect while
        // setProxy still has a target to call.
        byakurenSystemProxy[3, 0].setProxy = delegate (bool on)
        {
        };

        byakurenSystemProxy[3, 1].setProxy = delegate (bool on)
        {
        };

        byakurenSystemProxy[3, 2].setProxy = delegate (bool on)
        {
        };

        byakurenSystemProxy[4, 0].setProxy = delegate (bool on)
        {
        };

        byakurenSystemProxy[4, 1].setProxy = delegate (bool on)
        {
        };
        byakurenSystemProxy[4, 2].setProxy = delegate (bool on)
        {
        };
        #endregion

    }//end of InintByakurenSystemProxy()

    /// <summary>
    /// Rows 0 to 6 each drive one character's weapon, in the order TENSHI, MYSTIA, CIRNO, REISEN,
    /// MARISA, UTSUHO, REMILIA; column 0 sets upgradelevel_1 and column 1 sets upgradelevel_2.
    /// </summary>
    private static void InitKogasaSystemProxy()
    { 
        // Captured by every delegate below; each call finds its character in ps.CharacterList by
        // type, so that character must be in the list and carry its weapon component.
        PlayerSystem ps = PlayerSystem.instance;

        //#1 -> #11 [Size 11]
        for (int i = 0; i < PlayerData.KOGASA_SYSTEM_DATA_MAX; i++)
        {
            for (int j = 0; j < KOGASA_SYSTEM_DATA_ITEM_MAX; j++)
            {
                kogasaSystemProxy[i, j] = new KogasaSystemProxy();
            }
        }

        #region Skill1
        kogasaSystemProxy[0,0].setProxy = delegate (int lv) {
            // The weapon is looked up on each call instead of once at init, so it follows
            // whichever character object the list holds at that moment.
            var weapon = ps.CharacterList.Find(x => x.characterType == CharacterType.TENSHI).character.GetComponent<TenshiWeapon>();
            switch (lv)
            {
                case 0:
                    // Worked example: stored level 0 gives UpgradeOne, 1 gives UpgradeTwo, 2 gives
                    // UpgradeThree; a stored 3 only logs an error and leaves the current upgrade
                    // in place.
                    weapon.upgradelevel_1 = TenshiWeapon.TenshiUpgrade.UpgradeOne;
                    break;
                case 1:
                    weapon.upgradelevel_1 = TenshiWeapon.TenshiUpgrade.UpgradeTwo;
                    break;
                case 2:
                    weapon.upgradelevel_1 = TenshiWeapon.TenshiUpgrade.UpgradeThree;
                    break;
                default:
                    Debug.LogError("Out of Level Range!");
                    break;
            }
        };

        kogasaSystemProxy[0,1].setProxy = delegate (int lv) {
            var weapon = ps.CharacterList.Find(x => x.characterType == CharacterType.TENSHI).character.GetComponent<TenshiWeapon>();
            switch (lv)
            {
                case 0:
                    weapon.upgradelevel_2 = TenshiWeapon.TenshiUpgrade.UpgradeOne;
                    break;
                case 1:
                    weapon.upgradelevel_2 = TenshiWeapon.TenshiUpgrade.UpgradeTwo;
                    break;
                case 2:
                    weapon.upgradelevel_2 = TenshiWeapon.TenshiUpgrade.UpgradeThree;
                    break;
                default:
                    Debug.LogError("Out of Level Range!");
                    break;
            }
        };
        #endregion

        #region Skill2
        // Row 1 applies the same 0, 1, 2 mapping to the MYSTIA weapon's two slots.
        kogasaSystemProxy[1, 0].setProxy = delegate (int lv) {
            var weapon = ps.CharacterList.Find(x => x.characterType == CharacterType.MYSTIA).character.GetComponent<MystiaWeapon>();
            switch (lv)
            {
                case 0:
                    weapon.upgradelevel_1 = MystiaWeapon.MystiaUpgrade.UpgradeOne;
                    break;
                case 1:
                    weapon.upgradelevel_1 = MystiaWeapon.MystiaUpgrade.UpgradeTwo;
                    break;
                case 2:
                    weapon.upgradelevel_1 = MystiaWeapon.MystiaUpgrade.UpgradeThree;
                    break;
                default:
                    Debug.LogError("Out of Level Range!");
                    break;
            }
        };

        kogasaSystemProxy[1, 1].setProxy = delegate (int lv) {
            var weapon = ps.CharacterList.Find(x => x.characterType == CharacterType.MYSTIA).character.GetComponent<MystiaWeapon>();
            switch (lv)
            {
                case 0:
                    weapon.upgradelevel_2 = MystiaWeapon.MystiaUpgrade.UpgradeOne;
                    break;
                case 1:
                    weapon.upgradelevel_2 = MystiaWeapon.MystiaUpgrade.UpgradeTwo;
                    break;
                case 2:
                    weapon.upgradelevel_2 = MystiaWeapon.MystiaUpgrade.UpgradeThree;
                    break;
                default:
                    Debug.LogError("Out of Level Range!");
                    break;
            }
        };
        #endregion

        #region Skill3

        // Row 2 does the same for the CIRNO weapon.
        kogasaSystemProxy[2, 0].setProxy = delegate (int lv) {
            var weapon = ps.CharacterList.Find(x => x.characterType == CharacterType.CIRNO).character.GetComponent<CirnoWeapon>();
            switch (lv)
            {
                case 0:
                    weapon.upgradelevel_1 = CirnoWeapon.CirnoUpgrade.UpgradeOne;
                    break;
                case 1:
                    weapon.upgradelevel_1 = CirnoWeapon.CirnoUpgrade.UpgradeTwo;
                    break;
                case 2:
                    weapon.upgradelevel_1 = CirnoWeapon.CirnoUpgrade.UpgradeThree;
                    break;
                default:
                    Debug.LogError("Out of Level Range!");
                    break;
            }
        };

        kogasaSystemProxy[2, 1].setProxy = delegate (int lv) {
            var weapon = ps.CharacterList.Find(x => x.characterType == CharacterType.CIRNO).character.GetComponent<CirnoWeapon>();
            switch (lv)
            {
                case 0:
                    weapon.upgradelevel_2 = CirnoWeapon.CirnoUpgrade.UpgradeOne;
                    break;
                case 1:
                    weapon.upgradelevel_2 = CirnoWeapon.CirnoUpgrade.UpgradeTwo;
                    break;
                case 2:
                    weapon.upgradelevel_2 = CirnoWeapon.CirnoUpgrade.UpgradeThree;
                    break;
                default:
                    Debug.LogError("Out of Level Range!");
                    break;
            }
        };
        #endregion

        #region Skill4

        // Row 3 does the same for the REISEN weapon.
        kogasaSystemProxy[3, 0].setProxy = delegate (int lv) {
            var weapon = ps.CharacterList.Find(x => x.characterType == CharacterType.REISEN).character.GetComponent<ReisenWeapon>();
            switch (lv)
            {
                case 0:
                    weapon.upgradelevel_1 = ReisenWeapon.ReisenUpgrade.UpgradeOne;
                    break;
                case 1:
                    weapon.upgradelevel_1 = ReisenWeapon.ReisenUpgrade.UpgradeTwo;
                    break;
                case 2:
                    weapon.upgradelevel_1 = ReisenWeapon.ReisenUpgrade.UpgradeThree;
                    break;
                default:
                    Debug.LogError("Out of Level Range!");
                    break;
            }
        };

        kogasaSystemProxy[3, 1].setProxy = delegate (int lv) {
            var weapon = ps.CharacterList.Find(x => x.characterType == CharacterType.REISEN).character.GetComponent<ReisenWeapon>();
            switch (lv)
            {
                case 0:
                    weapon.upgradelevel_2 = ReisenWeapon.ReisenUpgrade.UpgradeOne;
                    break;
                case 1:
                    weapon.upgradelevel_2 = ReisenWeapon.ReisenUpgrade.UpgradeTwo;
                    break;
                case 2:
                    weapon.upgradelevel_2 = ReisenWeapon.ReisenUpgrade.UpgradeThree;
                    break;
                default:
                    Debug.LogError("Out of Level Range!");
                    break;
            }
        };
        #endregion

        #region Skill5
        // Row 4 does the same for the MARISA weapon.
        kogasaSystemProxy[4, 0].setProxy = delegate (int lv) {
            var weapon = ps.CharacterList.Find(x => x.characterType == CharacterType.MARISA).character.GetComponent<MarisaWeapon>();
            switch (lv)
            {
                case 0:
                    weapon.upgradelevel_1 = MarisaWeapon.MarisaUpgrade.UpgradeOne;
                    break;
                case 1:
                    weapon.upgradelevel_1 = MarisaWeapon.MarisaUpgrade.UpgradeTwo;
                    break;
                case 2:
                    weapon.upgradelevel_1 = MarisaWeapon.MarisaUpgrade.UpgradeThree;
                    break;
                default:
                    Debug.LogError("Out of Level Range!");
                    break;
            }
        };

        kogasaSystemProxy[4, 1].setProxy = delegate (int lv) {
            var weapon = ps.CharacterList.Find(x => x.characterType == CharacterType.MARISA).character.GetComponent<MarisaWeapon>();
            switch (lv)
            {
                case 0:
                    weapon.upgradelevel_2 = MarisaWeapon.MarisaUpgrade.UpgradeOne;
                    break;
                case 1:
                    weapon.upgradelevel_2 = MarisaWeapon.MarisaUpgrade.UpgradeTwo;
                    break;
                case 2:
                    weapon.upgradelevel_2 = MarisaWeapon.MarisaUpgrade.UpgradeThree;
                    break;
                default:
                    Debug.LogError("Out of Level Range!");
                    break;
            }
        };
        #endregion

        #region Skill6
        // Row 5 does the same for the UTSUHO weapon.
        kogasaSystemProxy[5, 0].setProxy = delegate (int lv) {
            var weapon = ps.CharacterList.Find(x => x.characterType == CharacterType.UTSUHO).character.GetComponent<UtsuhoWeapon>();
            switch (lv)
            {
                case 0:
                    weapon.upgradelevel_1 = UtsuhoWeapon.UtsuhoUpgrade.UpgradeOne;
                    break;
                case 1:
                    weapon.upgradelevel_1 = UtsuhoWeapon.UtsuhoUpgrade.UpgradeTwo;
                    break;
                case 2:
                    weapon.upgradelevel_1 = UtsuhoWeapon.UtsuhoUpgrade.UpgradeThree;
                    break;
                default:
                    Debug.LogError("Out of Level Range!");
                    break;
            }
        };

        kogasaSystemProxy[5, 1].setProxy = delegate (int lv) {
            var weapon = ps.CharacterList.Find(x => x.characterType == CharacterType.UTSUHO).character.GetComponent<UtsuhoWeapon>();
            switch (lv)
            {
                case 0:
                    weapon.upgradelevel_2 = UtsuhoWeapon.UtsuhoUpgrade.UpgradeOne;
                    break;
                case 1:
                    weapon.upgradelevel_2 = UtsuhoWeapon.UtsuhoUpgrade.UpgradeTwo;
                    break;
                case 2:
                    weapon.upgradelevel_2 = UtsuhoWeapon.UtsuhoUpgrade.UpgradeThree;
                    break;
                default:
                    Debug.LogError("Out of Level Range!");
                    break;
            }
        };
        #endregion

        #region Skill7
        // Row 6 sets the REMILIA weapon's two slots. Rows 7 to 10 write these same fields, and
        // LoadKogasaSystem runs the rows in index order, so a later row with a nonzero level
        // overrides what this row set.
        kogasaSystemProxy[6, 0].setProxy = delegate (int lv) {
            var weapon = ps.CharacterList.Find(x => x.characterType == CharacterType.REMILIA).character.GetComponent<RemiliaWeapon>();
            switch (lv)
            {
                case 0:
                    weapon.upgradelevel_1 = RemiliaWeapon.RemiliaUpgrade.UpgradeOne;
                    break;
                case 1:
                    weapon.upgradelevel_1 = RemiliaWeapon.RemiliaUpgrade.UpgradeTwo;
                    break;
                case 2:
                    weapon.upgradelevel_1 = RemiliaWeapon.RemiliaUpgrade.UpgradeThree;
                    break;
                default:
                    Debug.LogError("Out of Level Range!");
                    break;
            }
        };

        kogasaSystemProxy[6, 1].setProxy = delegate (int lv) {
            var weapon = ps.CharacterList.Find(x => x.characterType == CharacterType.REMILIA).character.GetComponent<RemiliaWeapon>();
            switch (lv)
            {
                case 0:
                    weapon.upgradelevel_2 = RemiliaWeapon.RemiliaUpgrade.UpgradeOne;
                    break;
                case 1:
                    weapon.upgradelevel_2 = RemiliaWeapon.RemiliaUpgrade.UpgradeTwo;
                    break;
                case 2:
                    weapon.upgradelevel_2 = RemiliaWeapon.RemiliaUpgrade.UpgradeThree;
                    break;
                default:
                    Debug.LogError("Out of Level Range!");
                    break;
            }
        };

        #endregion


        #region Skill8
        // Rows 7 to 10 have no weapon of their own and write to Remilia's fields too. Left at level
        // 0 they return at once, so they do not undo the level row 6 set.
        kogasaSystemProxy[7, 0].setProxy = delegate (int lv) {
            if (lv == 0)
            {
                return;
            }
            // Worked example: with row 6 at 1 and row 7 at 2, upgradelevel_1 ends as UpgradeThree,
            // because row 7 runs after row 6.
            var weapon = ps.CharacterList.Find(x => x.characterType == CharacterType.REMILIA).character.GetComponent<RemiliaWeapon>();
            switch (lv)
            {
                case 0:
                    weapon.upgradelevel_1 = RemiliaWeapon.RemiliaUpgrade.UpgradeOne;
                    break;
                case 1:
                    weapon.upgradelevel_1 = RemiliaWeapon.RemiliaUpgrade.UpgradeTwo;
                    break;
                case 2:
                    weapon.upgradelevel_1 = RemiliaWeapon.RemiliaUpgrade.UpgradeThree;
                    break;
                default:
                    Debug.LogError("Out of Level Range!");
                    break;
            }
        };

        kogasaSystemProxy[7, 1].setProxy = delegate (int lv) {
            if (lv == 0)
            {
                return;
            }
            var weapon = ps.CharacterList.Find(x => x.characterType == CharacterType.REMILIA).character.GetComponent<RemiliaWeapon>();
            switch (lv)
            {
                case 0:
                    weapon.upgradelevel_2 = RemiliaWeapon.RemiliaUpgrade.UpgradeOne;
                    break;
                case 1:
                    weapon.upgradelevel_2 = RemiliaWeapon.RemiliaUpgrade.UpgradeTwo;
                    break;
                case 2:
                    weapon.upgradelevel_2 = RemiliaWeapon.RemiliaUpgrade.UpgradeThree;
                    break;
                default:
                    Debug.LogError("Out of Level Range!");
                    break;
            }
        };

        #endregion

        #region Skill9
        // Row 8 follows the same rule: it is skipped at level 0 and otherwise overrides the
        // REMILIA slot set by the rows before it.
        kogasaSystemProxy[8, 0].setProxy = delegate (int lv) {
            if (lv == 0)
            {
                return;
            }
            var weapon = ps.CharacterList.Find(x => x.characterType == CharacterType.REMILIA).character.GetComponent<RemiliaWeapon>();
            switch (lv)
            {
                case 0:
                    weapon.upgradelevel_1 = RemiliaWeapon.RemiliaUpgrade.UpgradeOne;
                    break;
                case 1:
                    weapon.upgradelevel_1 = RemiliaWeapon.RemiliaUpgrade.UpgradeTwo;
                    break;
                case 2:
                    weapon.upgradelevel_1 = RemiliaWeapon.RemiliaUpgrade.UpgradeThree;
                    break;
                default:
                    Debug.LogError("Out of Level Range!");
                    break;
            }
        };

        kogasaSystemProxy[8, 1].setProxy = delegate (int lv) {
            if (lv == 0)
            {
                return;
            }
            var weapon = ps.CharacterList.Find(x => x.characterType == CharacterType.REMILIA).character.GetComponent<RemiliaWeapon>();
            switch (lv)
            {
                case 0:
                    weapon.upgradelevel_2 = RemiliaWeapon.RemiliaUpgrade.UpgradeOne;
                    break;
                case 1:
                    weapon.upgradelevel_2 = RemiliaWeapon.RemiliaUpgrade.UpgradeTwo;
                    break;
                case 2:
                    weapon.upgradelevel_2 = RemiliaWeapon.RemiliaUpgrade.UpgradeThree;
                    break;
                default:
                    Debug.LogError("Out of Level Range!");
                    break;
            }
        };

        #endregion

        #region Skill10
        // Row 9 again writes the REMILIA slots only when its level is nonzero.
        kogasaSystemProxy[9, 0].setProxy = delegate (int lv) {
            if (lv == 0)
            {
                return;
            }
            var weapon = ps.CharacterList.Find(x => x.characterType == CharacterType.REMILIA).character.GetComponent<RemiliaWeapon>();
            switch (lv)
            {
                case 0:
                    weapon.upgradelevel_1 = RemiliaWeapon.RemiliaUpgrade.UpgradeOne;
                    break;
                case 1:
                    weapon.upgradelevel_1 = RemiliaWeapon.RemiliaUpgrade.UpgradeTwo;
                    break;
                case 2:
                    weapon.upgradelevel_1 = RemiliaWeapon.RemiliaUpgrade.UpgradeThree;
                    break;
                default:
                    Debug.LogError("Out of Level Range!");
                    break;
            }
        };

        kogasaSystemProxy[9, 1].setProxy = delegate (int lv) {
            if (lv == 0)
            {
                return;
            }
            var weapon = ps.CharacterList.Find(x => x.characterType == CharacterType.REMILIA).character.GetComponent<RemiliaWeapon>();
            switch (lv)
            {
                case 0:
                    weapon.upgradelevel_2 = RemiliaWeapon.RemiliaUpgrade.UpgradeOne;
                    break;
                case 1:
                    weapon.upgradelevel_2 = RemiliaWeapon.RemiliaUpgrade.UpgradeTwo;
                    break;
                case 2:
                    weapon.upgradelevel_2 = RemiliaWeapon.RemiliaUpgrade.UpgradeThree;
                    break;
                default:
                    Debug.LogError("Out of Level Range!");
                    break;
            }
        };

        #endregion

        #region Skill11
        // Row 10 runs last, so a nonzero level here wins over rows 6 to 9 for the same field.
        kogasaSystemProxy[10, 0].setProxy = delegate (int lv) {
            if (lv == 0)
            {
                return;
            }
            var weapon = ps.CharacterList.Find(x => x.characterType == CharacterType.REMILIA).character.GetComponent<RemiliaWeapon>();
            switch (lv)
            {
                case 0:
                    weapon.upgradelevel_1 = RemiliaWeapon.RemiliaUpgrade.UpgradeOne;
                    break;
                case 1:
                    weapon.upgradelevel_1 = RemiliaWeapon.RemiliaUpgrade.UpgradeTwo;
                    break;
                case 2:
                    weapon.upgradelevel_1 = RemiliaWeapon.RemiliaUpgrade.UpgradeThree;
                    break;
                default:
                    Debug.LogError("Out of Level Range!");
                    break;
            }
        };

        // Column 1 of the last row likewise has the final say on upgradelevel_2 whenever its level
        // is nonzero.
        kogasaSystemProxy[10, 1].setProxy = delegate (int lv) {
            if (lv == 0)
            {
                return;
            }
            var weapon = ps.CharacterList.Find(x => x.characterType == CharacterType.REMILIA).character.GetComponent<RemiliaWeapon>();
            switch (lv)
            {
                case 0:
                    weapon.upgradelevel_2 = RemiliaWeapon.RemiliaUpgrade.UpgradeOne;
                    break;
                case 1:
                    weapon.upgradelevel_2 = RemiliaWeapon.RemiliaUpgrade.UpgradeTwo;
                    break;
                case 2:
                    weapon.upgradelevel_2 = RemiliaWeapon.RemiliaUpgrade.UpgradeThree;
                    break;
                default:
                    Debug.LogError("Out of Level Range!");
                    break;
            }
        };

        #endregion

    }// end of InitKogasaSystemProxy()

    #endregion
}
