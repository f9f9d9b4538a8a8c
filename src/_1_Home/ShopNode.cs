/*
 * Byte-sized shop enums: how an item is paid for, and which kind of merchandise it grants.
 */
namespace App.Scripts.Custom._1_Home
{
    public enum CostType : byte
    {
        Default,
        Coin,
        Gem,
        Ads,
        Money, //直接魔性充值，调用google或Apple的充值接口
    }

    public enum MerchandiseType : byte
    {
        Coin, //k币
        Gem, //k钻石
        AdRemove, //interstitial广告移除，调用此方法后，将不再显示广告
    };
}
