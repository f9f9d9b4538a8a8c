namespace App.Scripts.Custom._1_Home
{
    /// <summary>
    /// A prop or equipment on sale: IsProp tells which of DRProp and DREquip is set.
    /// </summary>
    public class PropItemData
    {
        public int CostCoin;
        public int CostGem;
        public bool IsProp;
        public DRProp DRProp;
        public DREquip DREquip;
    }
}
