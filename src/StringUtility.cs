/*
 * Turns input action names wrapped in '%' into the first key bound to that action, shown in
 * orange, and counts text length without rich-text tags. The action-to-binding dictionary is built
 * from the player input manager on the first parse and changes only when SetDict is called again.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using InControl;
using System.Text.RegularExpressions;

public static class StringUtility
{
    private const char keycodeSymbol = '%';

    private static Dictionary<string, string> keyDict;
    private static Dictionary<string, int> jc;

    public static string ParseKeycode(string input)
    {
        if (keyDict == null)
        {
            SetDict();
        }
        //split input string by '%'
        string[] strList;
        // Example: "Press %Jump% now" splits into "Press ", "Jump" and " now". If Jump is bound to
        // Space, the middle piece becomes the orange label for Space. Pieces that match no action
        // are appended unchanged, and the '%' signs themselves are dropped.
        strList = input.Split(keycodeSymbol);
        string str;
        StringBuilder output = new StringBuilder();
        for (int i = 0; i < strList.Length; i++)
        {
            str = strList[i];
            if (keyDict.ContainsKey(strList[i]))
            {
                str = keyDict[strList[i]];
                str = TranslateString(str);
                str = "<color=orange>" + str + "</color>";
            }
            output.Append(str);
        }
        return output.ToString();
    }

    /// <summary>
    /// Every action needs at least one binding for Bindings[0], and Dictionary.Add throws on a
    /// repeated action name.
    /// </summary>
    public static void SetDict()
    {
        keyDict = new Dictionary<string, string>();
        //遍历目前的所有action
        ReadOnlyCollection<PlayerAction> actions = PlayerInputsManager.instance.playerInputs.Actions;
        for (int i = 0; i < actions.Count; i++)
        {
            //将action的名字和第一个识别到的action binding加入字典
            keyDict.Add(actions[i].Name, actions[i].Bindings[0].Name);
        }
    }

    private static string TranslateString(string str)
    {
        // Gives display labels for the two mouse buttons and Space; any other binding name passes
        // through unchanged.
        switch (str)
        {
            case "LeftButton":
                str = "鼠标左键";
                break;
            case "RightButton":
                str = "鼠标右键";
                break;
            case "Space":
                str = "空格键";
                break;
        }
        return str;
    }

    public static int GetLengthWithoutRichText(string text)
    {
        // The lazy quantifier matches each tag separately, so any text from a '<' to the next '>'
        // counts as a tag.
        string expression = @"(<.*?>)";
        int length = text.Length;


        Regex reg = new Regex(expression, RegexOptions.IgnoreCase);
        Match matches = reg.Match(text);

        while (matches.Success)
        {
            //startAt 1 because index 0 represents the entire match
            for (int i = 1; i < matches.Groups.Count; ++i)
            {
                Group group = matches.Groups[i];
                CaptureCollection cc = group.Captures;

                for (int j = 0; j < cc.Count; j++)
                {
                    Capture c = cc[j];
                    // Group 1 covers the whole tag, so each tag is subtracted once. For
                    // "<color=orange>A</color>", 23 − 14 − 8 gives 1.
                    length -= c.Length;
                }
            }
            matches = matches.NextMatch();
        }
        return length;
    }
}
