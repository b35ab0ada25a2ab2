/*
 * Maps a rarity number to a fixed display colour. Values 0 to 7 have their own colour, and any
 * other value, 8 included, gives white.
 */
using UnityEngine;

public static class RarityTypeColor
{
    /// <summary>
    /// Byte channel values are turned into the 0 to 1 range of Color when assigned.
    /// </summary>
    static Color COLOR_CONSUMER    = new Color32(131, 131, 132, 255);
    static Color COLOR_INDUSTRIAL  = new Color32(94,  152, 217, 255);
    static Color COLOR_MILSPEC     = new Color32(75,  105, 255, 255);
    static Color COLOR_RESTRICTED  = new Color32(136, 71,  255, 255);
    static Color COLOR_CLASIFFIED  = new Color32(211, 46,  230, 255);
    static Color COLOR_COVERT      = new Color32(235, 75,  75,  255);
    static Color COLOR_EXTRAORDINARY = new Color32(210, 177, 5, 255);
    static Color COLOR_CONTRABAND  = new Color32(136, 108, 8,   255);

    /// <summary>
    /// E.g. rarity 5 gives the red-toned colour (235, 75, 75), and rarity -1 gives white.
    /// </summary>
    public static Color GetColor(int rarity)
    {
        switch (rarity)
        {
            case 0:
                return COLOR_CONSUMER;
            case 1:
                return COLOR_INDUSTRIAL;
            case 2:
                return COLOR_MILSPEC;
            case 3:
                return COLOR_RESTRICTED;
            case 4:
                return COLOR_CLASIFFIED;
            case 5:
                return COLOR_COVERT;
            case 6:
                return COLOR_EXTRAORDINARY;
            case 7:
                return COLOR_CONTRABAND;
        }

        return Color.white;
    }
}
