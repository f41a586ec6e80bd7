/*
 * Keeps game progress in one XML file with a fixed layout built by CreateNewSave: level progress,
 * piece counts, 50 piece flags, five skill levels, a per-character grid of ints, two
 * comma-separated character lists and a point total. Every getter and setter first creates the
 * file if it is absent, then loads the whole document, finds its node by path and child position,
 * and setters save it back, so each call is a full file round trip. Bulk helpers such as SavePiece
 * and GetAllPiece loop over single-entry calls; setters copy from PlayerData, getters return fresh
 * values.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using UnityEngine;

public static class SaveLoad {

	/// <summary>
	/// The save sits directly in the data folder; CreateDirectory does nothing when that folder
	/// already exists.
	/// </summary>
	static string filePath = Application.dataPath + "/";
	static string fileName = "save.xml";

	/* 设计思路：
	 * 
	 *   这个系统负责加载并保存所有机体数据，资料等。比如，魔法模块，是否解锁，elysia通关进度，以及skillUI使用的SaveLoad也放在这里。
	 */

	public static void CreateNewSave()
	{
		//创建文件夹
		Directory.CreateDirectory(filePath);

		XmlDocument xmlDoc = new XmlDocument();//创建XML文件
		XmlNode node = xmlDoc.CreateXmlDeclaration("1.0","utf-8","yes");
		xmlDoc.AppendChild(node);//节点

		XmlElement root = xmlDoc.CreateElement("root");
		xmlDoc.AppendChild(root);//根节点

		/* XML INDENT ONE */

        //关卡进度

        XmlElement gameProgress = xmlDoc.CreateElement("gameProgress");
        root.AppendChild(gameProgress);//<gameProgress>
        gameProgress.SetAttribute("levelProgress","1");

        //碎片收集进度

        XmlElement magicPiecesCount = xmlDoc.CreateElement("magicPiecesCount");
        root.AppendChild(magicPiecesCount);//<magicPiecesCount>
        magicPiecesCount.SetAttribute("got", "0");
        magicPiecesCount.SetAttribute("paid", "0");

        //不回来的碎片

        XmlElement magicPiecesCollision = xmlDoc.CreateElement("magicPiecesCollision");
		root.AppendChild(magicPiecesCollision);//<magicPiecesCollision>

		/* XML INDENT TWO */
		//增加50句<piece>
		for(int i = 0;i < 50;i++)
		{
			// Piece flags are later found by position rather than by the id attribute, so the n-th
			// child must stay the entry for piece n.
			XmlElement piece = xmlDoc.CreateElement("piece");
            piece.SetAttribute("id",XmlConvert.ToString(i));
			piece.InnerText = XmlConvert.ToString(false);
			magicPiecesCollision.AppendChild(piece);//<piece id="0">false
		}

		//回到过去的技能等级
		XmlElement magicPiecesSkills = xmlDoc.CreateElement("magicPiecesSkills");
		root.AppendChild(magicPiecesSkills);
		// Five skill entries whose text holds the level; SetSkill writes 0 to 3 and the level
		// attribute only mirrors the position.
		for(int i = 0;i < 5;i++)
		{
			XmlElement skill = xmlDoc.CreateElement("skill");
			skill.SetAttribute("level",XmlConvert.ToString(i));
			skill.InnerText = XmlConvert.ToString(0);
			magicPiecesSkills.AppendChild(skill);
		}

		//小古的 技能等级
		XmlElement pointSkills = xmlDoc.CreateElement("pointSkills");
		root.AppendChild(pointSkills);
		// One character element per row of KogasaSystemSaveData, each with
		// KOGASA_SYSTEM_DATA_ITEM_MAX zeroed skills; both Kogasa methods index these by position.
		for(int i = 0; i < PlayerData.KOGASA_SYSTEM_DATA_MAX; i ++)//各个机体
		{
			XmlElement character = xmlDoc.CreateElement("character");
			character.SetAttribute("id", XmlConvert.ToString(i));
			//各个技能
			for(int z = 0; z < PlayerData.KOGASA_SYSTEM_DATA_ITEM_MAX;z ++)
			{
				XmlElement skill = xmlDoc.CreateElement("skill");
				skill.SetAttribute("id", XmlConvert.ToString(z));
				skill.InnerText = XmlConvert.ToString(0);
				character.AppendChild(skill);
			}
			pointSkills.AppendChild(character);


		}

		//有命机体的机体容许使用情况
		XmlElement allowCharacterList = xmlDoc.CreateElement("allowCharacterList");
		root.AppendChild(allowCharacterList);
		// The allow list starts with the integer values of TENSHI and MYSTIA joined by a comma,
		// while the unlock list below starts empty.
		allowCharacterList.InnerText = ((int)CharacterType.TENSHI).ToString() + "," +
			((int)CharacterType.MYSTIA).ToString();
		
		//有命机体的机体解锁情况
		XmlElement unlockCharacterList = xmlDoc.CreateElement("unlockCharacterList");
		root.AppendChild(unlockCharacterList);

		
		XmlElement point = xmlDoc.CreateElement("point");
		// Point starts as 0 formatted with the current culture, which GetPoint parses back.
		point.InnerText = 0f.ToString();
		root.AppendChild(point);

		/* XML INDENT THREE */
		//路径的获取与文件的保存
		xmlDoc.Save(filePath+fileName);
		//写好了XML文件

	}

	//--------------------------- 关卡相关 ---------------------------

	public static void SetLevelProgress()
	{
		CheckSaveFileExists();

		// Writes the value currently held in PlayerData, not a parameter.
		int levelIndex = PlayerData.LevelProgress;

		XmlDocument xmlDoc = new XmlDocument();
		// A null resolver keeps Load from fetching any external resource the file refers to; every
		// loader in this class does the same.
		xmlDoc.XmlResolver = null;
		xmlDoc.Load(filePath+fileName);
		XmlElement root = xmlDoc.SelectSingleNode("/root/gameProgress") as XmlElement;
		
		root.SetAttribute("levelProgress",XmlConvert.ToString(levelIndex));
		
		xmlDoc.Save(filePath+fileName);
	}

	public static int GetLevelProgress()
	{
		CheckSaveFileExists();

		XmlDocument xmlDoc = new XmlDocument();
		xmlDoc.XmlResolver = null;
		xmlDoc.Load(filePath+fileName);//Load里的string是路径
		XmlElement root = xmlDoc.SelectSingleNode("/root/gameProgress") as XmlElement;
		
		return XmlConvert.ToInt32(root.GetAttribute("levelProgress"));
	}

	//--------------------------- 秘神器的碎片相关 ---------------------------
	//存储秘神器的碎片数据
	public static void SavePiece()
	{
		// Ids collected during play in tempPiece are merged into PlayerData.Piece first; tempPiece
		// itself is left as it is.
		for(int i = 0; i < PlayerData.tempPiece.Count; i ++)
		{
			PlayerData.Piece[PlayerData.tempPiece[i]] = true;
		}
		bool[] boolList;
		boolList = PlayerData.Piece;
		// Each flag goes through SetPiece, which reloads and resaves the file, so there is one
		// round trip per flag.
		for(int i = 0; i < boolList.Length; i++)
		{
			SetPiece(i, boolList[i]);
		}
	}
	//1,将id那一个设为value值(true or false)
	public static void SetPiece(int pieceId,bool value)
	{
		CheckSaveFileExists();

		XmlDocument xmlDoc = new XmlDocument();
		xmlDoc.XmlResolver = null;
		xmlDoc.Load(filePath+fileName);//Load里的string是路径

		XmlNode list = xmlDoc.SelectSingleNode("/root/magicPiecesCollision");
		// Looked up by position, so for a file made by CreateNewSave valid ids are 0 to 49.
		XmlNode node = list.ChildNodes[pieceId];

		node.InnerText = XmlConvert.ToString(value);

		xmlDoc.Save(filePath+fileName);

	}
	//2,得到id那一个对应的true or false 值
	public static bool GetPiece(int pieceId)
	{
		CheckSaveFileExists();

		XmlDocument xmlDoc = new XmlDocument();
		xmlDoc.XmlResolver = null;
		xmlDoc.Load(filePath+fileName);//Load里的string是路径
		
		XmlNode list = xmlDoc.SelectSingleNode("/root/magicPiecesCollision");
		XmlNode node = list.ChildNodes[pieceId];
		
		return XmlConvert.ToBoolean(node.InnerText);
	}
	//3,得到所有碎片值
	public static bool[] GetAllPiece()//得到碎片储存列表
	{
		// Always 50 entries to match the file layout, each read with its own load of the file.
		bool[] tmpList = new bool[50];//存储一个列表
		for(int i = 0; i < 50; i ++)
		{
			if(SaveLoad.GetPiece(i))//如果获得过
			{
				tmpList[i] = true;
			}
			else//如果没获得过 
			{
				tmpList[i] = false;
			}
		}
		return tmpList;
	}

	//--------------------------- 回到过去技能相关 ---------------------------

	//1,设置每一个技能等级与碎片关系
	private static void _SetSkill(int level, int value)//将技能等级为level的那一个设为value值
	{
		CheckSaveFileExists();

		XmlDocument xmlDoc = new XmlDocument();
		xmlDoc.XmlResolver = null;
		xmlDoc.Load(filePath+fileName);//Load里的string是路径
		//定位问题
		XmlNode list = xmlDoc.SelectSingleNode("/root/magicPiecesSkills");
		//ChildNodes是先有选中节点的基础上  取子节点的集合NodeList
		XmlNode node = list.ChildNodes[level];
		
		node.InnerText = XmlConvert.ToString(value);
		
		xmlDoc.Save(filePath+fileName);
	}
	//2, 得到某一个技能的等级
	private static int _GetSkill(int level)
	{
		CheckSaveFileExists();
		
		XmlDocument xmlDoc = new XmlDocument();
		xmlDoc.XmlResolver = null;
		xmlDoc.Load(filePath+fileName);//Load里的string是路径
		//定位问题
		XmlNode list = xmlDoc.SelectSingleNode("/root/magicPiecesSkills");
		//ChildNodes是先有选中节点的基础上  取子节点的集合NodeList
		XmlNode node = list.ChildNodes[level];
		
		return XmlConvert.ToInt32(node.InnerText);
	}
	//3,一次性将所有技能等级取出
	public static bool[,] GetSkill()
	{
		// Each stored level becomes a one-hot row of three flags: level 2 gives false,true,false,
		// while level 0, or any level above 3, leaves the row all false.
		bool[,] returnLevel = new bool[5,3];
		for(int i = 0; i < 5; i ++)
		{
			int tmplevel = _GetSkill(i);
			for(int z = 0; z < 3; z ++)
			{
				if(z == tmplevel - 1)//应该是这个等级
				{
					returnLevel[i,z] = true;
					
				}
				else//不应该是这个等级
				{
					returnLevel[i,z] = false;
				}
			}
		}
		return returnLevel;
	}
	//以下PlayerData.ByakurenSystemSaveData作为目标
	//一次性将所有技能等级设置进文件里
	public static void SetSkill()
	{
		for(int i = 0; i < 5; i ++)
		{
			int num = 0;//怕有空值
			for(int z = 0; z < 3; z ++)
			{
				// The last true flag wins, so a row true,false,true is saved as level 3 and an
				// all-false row as 0.
				if(PlayerData.ByakurenSystemSaveData[i,z])
				{
					num = z + 1;
				}
			}
			_SetSkill(i, num);		
		}
	}

	//--------------------------- 小古相关 ---------------------------

	//以下为保存数据
	public static void SetKogasaSystemData()
	{
		CheckSaveFileExists();

		XmlDocument xmlDoc = new XmlDocument();
		xmlDoc.XmlResolver = null;
		xmlDoc.Load(filePath+fileName);//Load里的string是路径
		
		for(int i = 0; i < PlayerData.KOGASA_SYSTEM_DATA_MAX; i ++)
		{
			for(int z = 0; z < PlayerData.KOGASA_SYSTEM_DATA_ITEM_MAX; z ++)
			{
				// Rows map to character elements and columns to their skill children, both by
				// position.
				XmlNode node = xmlDoc.SelectSingleNode("/root/pointSkills").ChildNodes[i];
				node.ChildNodes[z].InnerText = XmlConvert.ToString(PlayerData.KogasaSystemSaveData[i,z]);
				
			}
			
		}
		
		xmlDoc.Save(filePath+fileName);
		
	}
	//取数据
	public static int[,] GetKogasaSystemData()
	{
		CheckSaveFileExists();

		int[,] returnSaveData = new int[PlayerData.KOGASA_SYSTEM_DATA_MAX,PlayerData.KOGASA_SYSTEM_DATA_ITEM_MAX];
		
		XmlDocument xmlDoc = new XmlDocument();
		xmlDoc.XmlResolver = null;
		xmlDoc.Load(filePath+fileName);//Load里的string是路径
		for(int i = 0; i < PlayerData.KOGASA_SYSTEM_DATA_MAX; i ++)
		{
			for(int z = 0; z < PlayerData.KOGASA_SYSTEM_DATA_ITEM_MAX; z ++)
			{
				XmlNode node = xmlDoc.SelectSingleNode("/root/pointSkills").ChildNodes[i];
				// Throws if a stored value is not an integer; the result is a new array, separate
				// from PlayerData's.
				returnSaveData[i,z] = XmlConvert.ToInt32(node.ChildNodes[z].InnerText);
				
			}
			
		}
		
		return returnSaveData;
	}

	//--------------------------- 有命相关 ---------------------------

	//设置容许解锁列表 或 解锁列表数据
	public static void SetIkuSystemListData(bool isAllowList)
	{
		CheckSaveFileExists();

		XmlDocument xmlDoc = new XmlDocument();
		xmlDoc.XmlResolver = null;
		xmlDoc.Load(filePath+fileName);//Load里的string是路径
		List<CharacterType> tmpList;
		
		if(isAllowList)
		{
			// tmpList refers to the PlayerData list itself and is only read here.
			tmpList = PlayerData.allowCharacterList;
		}
		else
		{
			tmpList = PlayerData.unlockCharacterList;
		}
		//排序，去除重复项
		List<int> sortedList = new List<int>();
		//去除其中重复项
		for(int i = 0; i < tmpList.Count; i ++)
		{
			// Duplicates are dropped and the rest sorted ascending, so 3,1,3 is saved as 1,3; an
			// empty list saves empty text.
			if(!sortedList.Exists(x => x == (int)tmpList[i]))
			{
				sortedList.Add((int)tmpList[i]);
			}
		}
		//排序
		sortedList.Sort();
		string tmpString = string.Empty;
		foreach(int x in sortedList)
		{
			if(tmpString == string.Empty)
				tmpString = x.ToString();
			else
				tmpString += "," + x.ToString();
		}
		XmlNode node = xmlDoc.SelectSingleNode("/root/unlockCharacterList");
		if(isAllowList)
		{
			node = xmlDoc.SelectSingleNode("/root/allowCharacterList");
		}
		node.InnerText = tmpString;
		
		xmlDoc.Save(filePath+fileName);
	}
	//得到有命的解锁列表
	public static List<CharacterType> GetIkuSystemListData(bool isAllowList)
	{
		CheckSaveFileExists();

		XmlDocument xmlDoc = new XmlDocument();
		xmlDoc.XmlResolver = null;
		xmlDoc.Load(filePath+fileName);//Load里的string是路径
		XmlNode node = xmlDoc.SelectSingleNode("/root/unlockCharacterList");
		if(isAllowList)
		{
			node = xmlDoc.SelectSingleNode("/root/allowCharacterList");
		}
		string tmpString = string.Empty;
		tmpString = node.InnerText;
		//拆分
		string[] s = tmpString.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
		int[] intArr = new int[s.Length];
		List<CharacterType> returnCharacter = new List<CharacterType>();
		//字符串转正数列表
		for(int i = 0; i < s.Length; i ++)
		{
			intArr[i] = int.Parse(s[i]);
		}
		//去除其中错误和重复项
		for(int i = 0; i < intArr.Length; i ++)
		{
			// Duplicates and values outside 0 to count-1 are dropped, so stored text 2,2,-1 yields
			// a single entry for 2.
			if(!returnCharacter.Exists(x=> (int)x == intArr[i]) && intArr[i] >= 0 && intArr[i] < (int)CharacterType.count)
				returnCharacter.Add((CharacterType)intArr[i]);

		}	
		return returnCharacter;

	}

	//--------------------------- point 相关------------------------------

	//得到point存储变量
	public static float GetPoint()
	{
		string pointStr = LoadNodeData("point");
		// Parses with the current culture, matching the ToString used by SetPoint and
		// CreateNewSave.
		return float.Parse(pointStr);
	}
	//设置point
	public static void SetPoint()
	{
		string pointStr = PlayerData.Point.ToString();
		SetNodeData("point", pointStr);
	}
	public static void SetPoint(float point)
	{
		string pointStr = point.ToString();
		SetNodeData("point", pointStr);
	}
	//--------------------------- node 相关 ---------------------------
	//简易获取node数据
	private static string LoadNodeData(string node)
	{
		string returnString = "0";
		CheckSaveFileExists();
		//固定格式
		string pathRoot = "/root/";
		XmlDocument xmlDoc = new XmlDocument();
		xmlDoc.XmlResolver = null;
		xmlDoc.Load(filePath+fileName);//Load里的string是路径
		string nodePath = pathRoot + node;
		// node must name a direct child of root; point, for example, gives the path /root/point.
		XmlNode xmlnode = xmlDoc.SelectSingleNode(nodePath);
		returnString = xmlnode.InnerText;
		return returnString;
	}

	//简易将数据写入node
	private static void SetNodeData(string node, string value)
	{
		CheckSaveFileExists();
		string pathRoot = "/root/";
		XmlDocument xmlDoc = new XmlDocument();
		xmlDoc.XmlResolver = null;
		xmlDoc.Load(filePath+fileName);//Load里的string是路径
		string nodePath = pathRoot + node;
		XmlNode xmlnode = xmlDoc.SelectSingleNode(nodePath);
		xmlnode.InnerText = value;
		xmlDoc.Save(filePath+fileName);
	}

	//--------------------------- 辅助函数 ---------------------------
	//查看文件是否存在
	private static void CheckSaveFileExists()
	{
		// Only existence is checked; an existing file with another layout is loaded as it is.
		if(File.Exists(filePath+fileName) == false)
		{
			CreateNewSave();
		}
	}
}
