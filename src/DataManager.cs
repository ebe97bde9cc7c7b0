using System.Collections.Generic;

// Lưu trữ dữ liệu tạm thời từ level này thành level tiếp theo
public static class DataManager
{
    public static string forceItem;
    public static int Level = 0;
    public static int Coin = 0;

    public static int GetPrice()
    {
        // Price rises 200 per owned item: 1 item costs 100, 3 cost 500.
        return (Saver.GetItem().Count - 1) * 200 + 100;
    }

    public static Dictionary<int, string> Items = new Dictionary<int, string>();
}
