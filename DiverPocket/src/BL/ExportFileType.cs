/*
 * Export file type choices; SelectedDiver begins its export files as DAT.
 */
namespace DiverPocket.BL
{
    public enum ExportFileType
    {
        ALL = 0,
        MON = 1,
        CSV = 2,
        DAT = 3,
    }
}
