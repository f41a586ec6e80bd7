using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Player root, beside its Unit: the character team (the one in control and the second one), bombs,
/// pieces and mission items picked up, and the switches levels use to lock controls. Bombs, power,
/// points and the team's own companions are taken on touch; pieces, mission items and companions
/// outside the team wait for the Action button (PickUpItem).
/// </summary>
public class PlayerSystem : MonoBehaviour
{
    public static PlayerSystem instance;

    [Header("===角色设置===")]
    public List<CharacterObject> CharacterList = new List<CharacterObject>();
    public CharacterType currentChar = CharacterType.TENSHI;
    public CharacterType secondChar = CharacterType.CIRNO;

    [Header("===道具===")]
    public int currentBomb;
    public int pieceCount;
    public float missionItemGet;
    public GameObject missionObject;
    public float pickUpRange = 1.5f;

    [Header("===控制开关===")]
    public bool enableControl = true;
    public bool enableFire = true;
    public bool enableBomb = true;
    public bool enableMelee = true;
    public bool enableSwitch = true;

    [HideInInspector]
    public Unit thisUnit;
    private Power power;
    private PowerUp itemInRange;
    private bool noticeShown;

    void Awake()
    {
        instance = this;
        thisUnit = GetComponent<Unit>();
        power = GetComponent<Power>();
    }

    void Start()
    {
        ShowCurrentCharacter();
    }

    void Update()
    {
        PowerUp nearest = null;
        if (thisUnit.isAlive)
        {
            float nearestDist = Mathf.Infinity;
            Collider[] cols = Physics.OverlapSphere(transform.position, pickUpRange, 1 << PowerUp.PowerUpLayer);
            for (int i = 0; i < cols.Length; i++)
            {
                PowerUp pu = cols[i].GetComponent<PowerUp>();
                if (pu == null)
                {
                    continue;
                }
                if (IsTakenOnTouch(pu))
                {
                    TakeItem(pu);
                }
                else
                {
                    float dist = (pu.transform.position - transform.position).sqrMagnitude;
                    if (dist < nearestDist)
                    {
                        nearest = pu;
                        nearestDist = dist;
                    }
                }
            }
        }
        itemInRange = nearest;
        // The prompt is hidden only when this script showed it, so a mission's own prompt is not cut.
        if (nearest != null)
        {
            UI_PickUpNotice.PressKeyToDo(true, nearest.transform, "拾取");
            noticeShown = true;
        }
        else if (noticeShown)
        {
            UI_PickUpNotice.PressKeyToDo(false);
            noticeShown = false;
        }
    }

    public CharacterSystem GetCurrCharacter()
    {
        return GetCharacterObject(currentChar).character;
    }

    public CharacterSystem GetSecondCharacter()
    {
        return GetCharacterObject(secondChar).character;
    }

    /// <summary>
    /// Called by CharacterSystem when its switch animation ends.
    /// </summary>
    public void SwitchCharacter()
    {
        CharacterSystem from = GetCurrCharacter();
        CharacterType temp = currentChar;
        currentChar = secondChar;
        secondChar = temp;
        // The new character keeps facing where the old one faced.
        GetCurrCharacter().targetRotation = from.targetRotation;
        ShowCurrentCharacter();
    }

    /// <summary>
    /// Action button: takes the nearest item that is not taken on touch.
    /// </summary>
    public void PickUpItem()
    {
        if (itemInRange != null)
        {
            TakeItem(itemInRange);
        }
    }

    public void HandleEvent(UnitEventType type, params object[] args)
    {
        // A paused player stands still like in a cutscene.
        switch (type)
        {
            case UnitEventType.Pause:
                GetCurrCharacter().MoviePlayer(true);
                break;
            case UnitEventType.Unpause:
                if (thisUnit.isAlive)
                {
                    GetCurrCharacter().MoviePlayer(false);
                }
                break;
            default:
                break;
        }
    }

    CharacterObject GetCharacterObject(CharacterType type)
    {
        return CharacterList.Find(x => x.characterType == type);
    }

    IWeaponBase GetWeapon(CharacterType type)
    {
        return GetCharacterObject(type).character.GetComponent<IWeaponBase>();
    }

    /// <summary>
    /// Only the character in control is shown; the root Unit shoots and takes effects from its
    /// attach points.
    /// </summary>
    void ShowCurrentCharacter()
    {
        for (int i = 0; i < CharacterList.Count; i++)
        {
            CharacterList[i].character.gameObject.SetActive(CharacterList[i].characterType == currentChar);
        }
        thisUnit.attachPoints.SetAttachPoints(GetCurrCharacter().GetComponent<UnitAttachPoints>());
    }

    bool IsTakenOnTouch(PowerUp pu)
    {
        switch (pu.type)
        {
            case PowerUpType.BOMB:
            case PowerUpType.POWER_FULL:
            case PowerUpType.POWER_MID:
            case PowerUpType.POWER_SMALL:
            case PowerUpType.POINT:
                return true;
            case PowerUpType.PIECE:
            case PowerUpType.COLLECTION:
            case PowerUpType.KEY:
                return false;
            default:
                CharacterType type = pu.PowerUpToCharacter();
                return type == currentChar || type == secondChar;
        }
    }

    /// <summary>
    /// Each power-up gives only what its limit leaves room for (Power.amountList by type, max hp,
    /// max ammo); the rest stays on the ground.
    /// </summary>
    void TakeItem(PowerUp pu)
    {
        switch (pu.type)
        {
            case PowerUpType.BOMB:
                currentBomb += (int)pu.TakePowerUp(Mathf.Max(0, power.amountList[(int)PowerUpType.BOMB] - currentBomb));
                break;
            case PowerUpType.POWER_FULL:
            case PowerUpType.POWER_MID:
            case PowerUpType.POWER_SMALL:
                thisUnit.HpIncrease(pu.TakePowerUp(thisUnit.maxHp - thisUnit.GetHp()));
                break;
            case PowerUpType.POINT:
                float point = pu.TakePowerUp(Mathf.Infinity);
                if (point > 0)
                {
                    PlayerData.Point += point;
                    UI_Controller.instance.uiPoint.PointShake();
                }
                break;
            case PowerUpType.PIECE:
                pu.TakePowerUp(Mathf.Infinity);
                // Saved with the level on clear (SaveLoad.SavePiece).
                PlayerData.tempPiece.Add(pu.pieceId);
                UI_Controller.instance.uiMagicPieces.ShakePiece();
                pieceCount++;
                break;
            case PowerUpType.COLLECTION:
                missionItemGet += pu.TakePowerUp(Mathf.Infinity);
                break;
            case PowerUpType.KEY:
                // The key follows the player until a level uses it up.
                pu.TakePowerUp(Mathf.Infinity);
                missionObject = pu.gameObject;
                break;
            default:
                CharacterType type = pu.PowerUpToCharacter();
                if (type != currentChar && type != secondChar)
                {
                    ReplaceSecondCharacter(type);
                }
                IWeaponBase weapon = GetWeapon(type);
                float room = Mathf.Min(power.amountList[(int)pu.type], weapon.MaxAmmo) - weapon.CurrentAmmo;
                weapon.CurrentAmmo += pu.TakePowerUp(Mathf.Max(0, room));
                break;
        }
    }

    /// <summary>
    /// A companion from outside the team takes the second place; the one it replaces is dropped
    /// with its ammo as its own power-up.
    /// </summary>
    void ReplaceSecondCharacter(CharacterType type)
    {
        CharacterObject old = GetCharacterObject(secondChar);
        IWeaponBase oldWeapon = old.character.GetComponent<IWeaponBase>();
        if (old.characterPowerUp != null && oldWeapon.CurrentAmmo > 0)
        {
            GameObject obj = Instantiate(old.characterPowerUp.gameObject, transform.position, transform.rotation);
            obj.GetComponent<PowerUp>().value = oldWeapon.CurrentAmmo;
            oldWeapon.CurrentAmmo = 0;
        }
        secondChar = type;
    }
}
