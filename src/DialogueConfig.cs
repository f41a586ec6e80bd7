/// <summary>
/// Settings shared by the dialogue UIs.
/// </summary>
public static class DialogueConfig
{
    // Seconds to type one character of a line.
    public static float typeingSpeed = 0.05f;
}
