/// <summary>
/// NGUI's example WindowAutoYaw as the file browser window uses it; the view only switches it off and on.
/// </summary>
public class WindowAutoYawSN : WindowAutoYaw
{
}
