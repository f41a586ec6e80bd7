/*
 * Spawns a collectible that pops up with a random push, may flash and vanish after a lifetime, and
 * gives its stored value to TakePowerUp callers until it is empty. Awake swaps an already
 * collected piece for a replacement and repoints its mission, then caches the Rigidbody, renderer
 * colors and child light that OnEnable and Flash rely on. Update advances the timer read by both
 * the lifetime check and the pickup delay.
 */
using UnityEngine;

public class PowerUp : MonoBehaviour {
	
	public const int PowerUpLayer = 16;

	[HeaderAttribute("===PowerUp参数设置===")]
	public PowerUpType type;
	public float value;//回血量
	
	[HeaderAttribute("===PowerUp出现效果===")]
	public float pickableTime = 1f;//出现后的1秒内无法被拾取
	public float ySpeed = 5f;//PowerUp出现时向上的速度
	public float randomYSpeed = 1f;//PowerUp出现时上升速度的随机范围
	public float randomXZRadius = 2f;//PowerUp出现时随机生成的水平位置半径
	
	[HeaderAttribute("===PowerUp持续时间===")]
	public bool hasLifeTime = false;//判断是否有生命时间
	public float lifeTime = 20f;//PowerUp存在时间
	public float flashTime = 5f;//开始闪烁的时间
	public float flashInterval = 0.2f;//PowerUp闪烁间隔时间
	private bool flashFlag = true;//判断PowerUp闪烁颜色

	[HeaderAttribute("===PowerUp声音===")]
	public AudioSource audioSourceSwitch;
	public AudioSource audioSourcePickUp;
	
	[HeaderAttribute("===Piece参数设置===")]
	public int pieceId;//表示Mag Piece的id号
	public GameObject replaceObj;//当该道具为已获得的Mag Piece时,该参数用于保存生成的替代任务物品
	public Mission_Picked pickedMission;//储存一个回到过去的相关任务
	public string replaceMissionMessage;//回到过去任务提示字符串

	private float timer = 0;//计时器
	private float flashIntervalTimer = 0;//闪烁间隔时间计时器
	private Renderer[] thisRendererList;
	private Color[] thisColorList;
	private Light thisLight;
	private float thisLightIntensity;

	[HideInInspector]
	public Rigidbody thisRigidbody;

	// Use this for initialization
	void Awake () {
		// A piece whose id is already true in PlayerData.Piece is not shown again; when replaceObj
		// is set, the replacement spawns at this spot and takes this object's place in the
		// mission's target list.
		if(type == PowerUpType.PIECE && PlayerData.Piece[pieceId] && replaceObj != null)
		{
			GameObject obj = Instantiate(replaceObj);
			obj.transform.position = gameObject.transform.position;
			if(pickedMission != null)
			{
				pickedMission.message = replaceMissionMessage;
				pickedMission.targetList.Remove(gameObject);
				pickedMission.targetList.Add(obj);
			}
			// Destroy takes effect later in the frame, so the caching below still runs on this
			// object.
			Destroy(gameObject);
		}
		
		thisRigidbody = GetComponent<Rigidbody>();
		thisRendererList = GetComponentsInChildren<Renderer>();
		// Colors are stored by renderer index so Flash can restore each one; a material with
		// neither _Color nor _TintColor keeps a default entry and is skipped again in Flash.
		thisColorList = new Color[thisRendererList.Length];
		for(int i = 0;i < thisRendererList.Length;i++)
		{
			if(thisRendererList[i].material.HasProperty("_Color"))
			{
				thisColorList[i] = thisRendererList[i].material.GetColor("_Color");
			}
			else if(thisRendererList[i].material.HasProperty("_TintColor"))
			{
				thisColorList[i] = thisRendererList[i].material.GetColor("_TintColor");
			}
		}
		
		thisLight = GetComponentInChildren<Light>();
		// The starting intensity is kept so the flash can return to it; this line needs a Light on
		// this object or a child.
		thisLightIntensity = thisLight.intensity;
	}

	void OnEnable()
	{
		//PowerUp出现效果
		Vector2 v = Random.insideUnitCircle * randomXZRadius;
		// With the defaults, the horizontal push lands anywhere within radius 2 and the upward one
		// between 5 and 6; VelocityChange applies it as an instant change of velocity regardless
		// of mass.
		Vector3 movementForce = new Vector3(v.x,ySpeed + Random.Range(0,randomYSpeed),v.y);
		thisRigidbody.AddForce(movementForce,ForceMode.VelocityChange);
		//初始化计时器
		timer = 0;
		flashIntervalTimer = 0;
	}
	
	// Update is called once per frame
	void Update () {
		timer += Time.deltaTime;
		//判断生命周期
		if(hasLifeTime)
		{
			// With lifeTime 20 and flashTime 5, flashing starts after 15 seconds and the object is
			// removed after 20.
			if(timer > lifeTime - flashTime)
			{
				Flash();
			}
			if(timer > lifeTime)
			{
				EffectSystem.CreateEffect(EffectType.Disappear,transform.position,Quaternion.LookRotation(Vector3.up));
				Destroy(gameObject);
			}
		}
	}

	//由Player调用,使用后返回剩余量
	public float TakePowerUp(float amount)
	{
		// Only these two types honour the pickup delay, giving 0 for the first pickableTime
		// seconds after enabling; other types can be taken at once.
		if(type == PowerUpType.POINT || type == PowerUpType.POWER_SMALL )
		{
			if(timer < pickableTime)
			{
				return 0;
			}
		}
		// Returns how much was actually taken: with value 30, a request of 20 leaves 10 and
		// returns 20, while a request of 30 or 50 returns 30 and empties the item.
		if(value > amount)
		{
			value -= amount;
		}
		else
		{
			amount = value;
			value = 0;
			// An emptied key is not destroyed; it stops colliding and simulating physics, hides
			// its minimap mark and starts following the player.
			if(type == PowerUpType.KEY)
			{
				GetComponent<Collider>().enabled = false;
				thisRigidbody.isKinematic = true;
				GetComponent<UI_MiniMapMark>().enabled = false;
				GetComponent<FollowTarget>().targetTransform = PlayerSystem.instance.transform;
			}
			else Destroy(gameObject);
		}
		
		return amount;
	}
	
	//返回PowerUp对应的CharacterType
	//使用方法 powerUp.PowerUpToCharacter()
	public CharacterType PowerUpToCharacter()
	{
		switch (type) {
			case PowerUpType.REIMU_YUKKURI:
				return CharacterType.REIMU;
			case PowerUpType.MARISA_YUKKURI:
				return CharacterType.MARISA;
			case PowerUpType.TENSHI_YUKKURI:
				return CharacterType.TENSHI;
			case PowerUpType.BYAKUREN_YUKKURI:
				return CharacterType.BYAKUREN;
			case PowerUpType.CIRNO_YUKKURI:
				return CharacterType.CIRNO;
			case PowerUpType.REISEN_YUKKURI:
				return CharacterType.REISEN;
			case PowerUpType.REMILIA_YUKKURI:
				return CharacterType.REMILIA;
			case PowerUpType.MYSTIA_YUKKURI:
				return CharacterType.MYSTIA;
			case PowerUpType.UTSUHO_YUKKURI:
				return CharacterType.UTSUHO;
			default:
				return CharacterType.count;
		}
	}

	//返回CharacterType对应的PowerUp
	//使用方法PowerUp.CharacterToPowerUp(charType)

	public static PowerUpType CharacterToPowerUp(CharacterType charType)
	{
		// Inverse of PowerUpToCharacter for the nine yukkuri types; any other character maps to
		// PowerUpType.count.
		switch (charType) {
			case CharacterType.REIMU:
				return PowerUpType.REIMU_YUKKURI;
			case CharacterType.MARISA:
				return PowerUpType.MARISA_YUKKURI;
			case CharacterType.TENSHI:
				return PowerUpType.TENSHI_YUKKURI;
			case CharacterType.BYAKUREN:
				return PowerUpType.BYAKUREN_YUKKURI;
			case CharacterType.CIRNO:
				return PowerUpType.CIRNO_YUKKURI;
			case CharacterType.REMILIA:
				return PowerUpType.REMILIA_YUKKURI;
			case CharacterType.MYSTIA:
				return PowerUpType.MYSTIA_YUKKURI;
			case CharacterType.REISEN:
				return PowerUpType.REISEN_YUKKURI;
			case CharacterType.UTSUHO:
				return PowerUpType.UTSUHO_YUKKURI;
			default:
				return PowerUpType.count;
		}
	}

	private void Flash()
	{
		flashIntervalTimer += Time.deltaTime;
		if(flashIntervalTimer > flashInterval)
		{
			flashIntervalTimer = 0;
			flashFlag = !flashFlag;
			
			if(flashFlag)
			{
				for(int i = 0;i < thisRendererList.Length;i++)
				{
					if(thisRendererList[i].material.HasProperty("_Color"))
					{
						thisRendererList[i].material.SetColor("_Color",thisColorList[i]);
					}
					else if(thisRendererList[i].material.HasProperty("_TintColor"))
					{
						thisRendererList[i].material.SetColor("_TintColor",thisColorList[i]);
					}
				}
				
				thisLight.intensity = thisLightIntensity;
			}
			else
			{
				for(int i = 0;i < thisRendererList.Length;i++)
				{
					// The alternate look scales each stored RGB channel by 0.8, so a red of 1.0
					// becomes 0.8; this constructor sets alpha to 1.
					Color dimColor = new Color(thisColorList[i].r * 0.8f,thisColorList[i].g * 0.8f,thisColorList[i].b * 0.8f);
					
					if(thisRendererList[i].material.HasProperty("_Color"))
					{
						thisRendererList[i].material.SetColor("_Color",dimColor);
					}
					else if(thisRendererList[i].material.HasProperty("_TintColor"))
					{
						thisRendererList[i].material.SetColor("_TintColor",dimColor);
					}
				}
				
				// In this phase the light is set to the stored intensity divided by 0.8, so 2
				// becomes 2.5.
				thisLight.intensity = thisLightIntensity / 0.8f;
			}
		}
	}

}
