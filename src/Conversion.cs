/// <summary>
/// 数字显示转换
/// </summary>
public static class Conversion
{
    /// <summary>
    /// 一万以下原样显示，一万起以“万”为单位，至多一位小数，如 12345 为 1.2万
    /// </summary>
    public static string StringUnit(int num)
    {
        if (num < 10000)
        {
            return num.ToString();
        }
        return (num / 10000f).ToString("0.#", System.Globalization.CultureInfo.InvariantCulture) + "万";
    }
}
