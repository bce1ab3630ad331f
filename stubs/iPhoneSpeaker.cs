// Stand-in for the iPhoneSpeaker device plugin (routes audio to the loudspeaker): counts the calls.
public static class iPhoneSpeaker
{
    public static int calls;

    public static void ForceToSpeaker()
    {
        calls++;
    }
}
