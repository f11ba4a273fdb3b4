/// <summary>
/// Carries the chosen mission from the map or the tutorial into the dialogue scenes, and the kind
/// of ending into EndOfGame. The values live until they are set again.
/// </summary>
public static class MissionInfoCarrier
{
    public static string thisMissionId;
    public static string thisCharacterAr;
    public static string thisLocationId;
    public static string endOfGameType;
}
