// Stand-in for NAudio.Lame (not served for net48): the LAME preset names the settings use.
namespace NAudio.Lame
{
    public enum LAMEPreset
    {
        VBR_10, VBR_20, VBR_30, VBR_40, VBR_50, VBR_60, VBR_70, VBR_80, VBR_90, VBR_100,
        STANDARD, EXTREME, INSANE, MEDIUM,
    }
}
