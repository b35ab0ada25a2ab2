/// <summary>
/// Turns an ItemType into the text shown in the UI.
/// </summary>
public static class ItemTypeString
{
    /// <summary>
    /// Because an enum instance's own ToString wins over an extension method of the same name, this
    /// must be called as ItemTypeString.ToString(value), as BuyWeaponDialog does.
    /// </summary>
    public static string ToString(this ItemType me)
    {
        switch (me)
        {
            // Values with no case here give an empty string, not the enum name.
            default:
                return string.Empty;
            case ItemType.P250:
                return "P250";
            case ItemType.MP9:
                return "MP9";
            case ItemType.SawedOff:
                return "Sawed-Off";
            case ItemType.MAG7:
                return "MAG-7";
            case ItemType.Negev:
                return "Negev";
            case ItemType.Tec9:
                return "Tec-9";
            case ItemType.M249:
                return "M249";
            case ItemType.SSG08:
                return "SSG 08";
            case ItemType.Glock18:
                return "Glock-18";
            case ItemType.USPS:
                return "USP-S";
            case ItemType.AWP:
                return "AWP";
            case ItemType.G3SG1:
                return "G3SG1";
            case ItemType.GalilAR:
                return "Galil AR";
            case ItemType.SG553:
                return "SG 553";
            case ItemType.AK47:
                return "AK-47";
            case ItemType.UMP45:
                return "UMP-45";
            case ItemType.MAC10:
                return "MAC-10";
            case ItemType.P2000:
                return "P2000";
            case ItemType.DualBerettas:
                return "Dual Berettas";
            case ItemType.M4A4:
                return "M4A4";
            case ItemType.DesertEagle:
                return "Desert Eagle";
            case ItemType.P90:
                return "P90";
            case ItemType.Nova:
                return "Nova";
            case ItemType.M4A1S:
                return "M4A1-S";
            case ItemType.FiveSeveN:
                return "Five-SeveN";
            case ItemType.FAMAS:
                return "FAMAS";
            case ItemType.SCAR20:
                return "SCAR-20";
            case ItemType.PPBizon:
                return "PP-Bizon";
            case ItemType.XM1014:
                return "XM1014";
            case ItemType.AUG:
                return "AUG";
            case ItemType.MP7:
                return "MP7";
            // The displayed name is shortened, dropping the Auto suffix.
            case ItemType.CZ75Auto:
                return "CZ75";
            case ItemType.GutKnife:
                return "Gut Knife";
            case ItemType.FlipKnife:
                return "Flip Knife";
            case ItemType.Bayonet:
                return "Bayonet";
            case ItemType.M9Bayonet:
                return "M9 Bayonet";
            case ItemType.Karambit:
                return "Karambit";
            // From here on, knife names drop the word Knife, unlike Gut Knife and Flip Knife
            // above, and ShadowDaggers shows as Shadow.
            case ItemType.HuntsmanKnife:
                return "Huntsman";
            case ItemType.ButterflyKnife:
                return "Butterfly";
            case ItemType.FalchionKnife:
                return "Falchion";
            case ItemType.ShadowDaggers:
                return "Shadow";
            case ItemType.R8Revolver:
                return "R8 Revolver";
            case ItemType.BowieKnife:
                return "Bowie";
            // Glove names keep the word Gloves.
            case ItemType.BloodhoundGloves:
                return "Bloodhound Gloves";
            case ItemType.DriverGloves:
                return "Driver Gloves";
            case ItemType.HandWraps:
                return "Hand Wraps";
            case ItemType.MotoGloves:
                return "Moto Gloves";
            case ItemType.SpecialistGloves:
                return "Specialist Gloves";
            case ItemType.SportGloves:
                return "Sport Gloves";
            case ItemType.HydraGloves:
                return "Hydra Gloves";
            case ItemType.StilettoKnife:
                return "Stiletto";
            case ItemType.UrsusKnife:
                return "Ursus";
            case ItemType.NavajaKnife:
                return "Navaja";
            case ItemType.TalonKnife:
                return "Talon";
            case ItemType.MP5SD:
                return "MP5-SD";
        }
    }
}
