/// <summary>
/// Identifiers for free-item timer buttons, numbered from 0: coin, gem, energy, eight props, then
/// five equipment stats.
/// </summary>
public enum TimerButtonIDs
{
    FreeCoin,
    FreeGem,

    FreeEnergy,
    
    FreeProp_Bomb,
    FreeProp_Laser,
    FreeProp_Magnet,
    FreeProp_Dice,
    FreeProp_Lightning,
    FreeProp_Bullet,
    FreeProp_SaverBoard,
    FreeProp_PenetrationBall,
    
    FreeEquip_Damage,
    FreeEquip_Size,
    FreeEquip_Critical,
    FreeEquip_Width,
    FreeEquip_Accuracy,
}
