/// <summary>
/// MultiLanguage rows of the Fieldrunners and help screens. Each is the row that ZombieView or
/// ZombieRoomInfo shows in the same slot; the help steps, which have none, keep the number in their
/// name.
/// </summary>
public enum UIIdType
{
    HelpView_600006 = 600006,
    HelpView_600007 = 600007,
    HelpView_600008 = 600008,
    HelpView_600009 = 600009,
    FieldrunnersView_600010 = 73,
    FieldrunnersView_600016 = 91,
    FieldrunnersView_600018 = 87,
    FieldrunnersView_600019 = 88,
    FieldrunnersView_600020 = 89,
    FieldrunnersView_600021 = 90,
    FieldrunnersView_600030 = 93,
    FieldrunnersView_600031 = 94,
    FieldrunnersView_600044 = 67,
    FieldrunnersView_600045 = 68,
    FieldrunnersView_600046 = 69,
    FieldrunnersView_600047 = 70,
    Out_600009 = 62,
}
