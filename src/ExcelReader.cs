/*
 * Loads five comma-separated tables from StreamingAssets in Awake. Each table becomes a jagged
 * string array with one field array per line. Other managers index these arrays directly, so this
 * component must wake before they use them.
 */
using System.IO;
using UnityEngine;

/// <summary>
/// 关卡表读取：StreamingAssets 下的 csv，一行一关，逗号分隔，无表头
/// </summary>
public class ExcelReader : MonoBehaviour
{
    private static ExcelReader instance;
    public static ExcelReader Instance
    {
        get { return instance; }
    }

    public string[][] levelContent;//主线关卡
    public string[][] levelContentValentine;//情人节关卡
    public string[][] levelContentGoddess;//女神节关卡
    public string[][] levelContentFool;//愚人节关卡
    public string[][] friendContent;//好友

    private void Awake()
    {
        instance = this;
        levelContent = Read("level.csv");
        levelContentValentine = Read("levelValentine.csv");
        levelContentGoddess = Read("levelGoddess.csv");
        levelContentFool = Read("levelFool.csv");
        friendContent = Read("friends.csv");
    }

    private string[][] Read(string fileName)
    {
        // File.ReadAllLines throws if the file is missing, which stops Awake before the later
        // tables load.
        string[] lines = File.ReadAllLines(Path.Combine(Application.streamingAssetsPath, fileName));
        string[][] rows = new string[lines.Length][];
        for (int i = 0; i < lines.Length; i++)
        {
            // A plain split with no quoting, so a field cannot contain a comma. "a, b,c" gives
            // three fields, the second with a leading space.
            rows[i] = lines[i].Split(',');
        }
        return rows;
    }
}
