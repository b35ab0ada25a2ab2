/// <summary>
/// Sorts integer item type codes into knives, weapons or gloves; codes 0 to 54 each fall into
/// exactly one group, and others fall into none.
/// </summary>
public static class ItemTypeHelper
{
    public static bool IsKnife(int type) => type >= 32 && type <= 40 || type == 42 || type >= 50 && type <= 53;
    public static bool IsWeapon(int type) => type >= 0 && type <= 31 || type == 41 || type == 54;
    public static bool IsGloves(int type) => type >= 43 && type <= 49;
}
