/// <summary>
/// The computer opponent's avatar (0 to 3), chosen by the menu and shown on the result screen.
/// </summary>
public static class CpuController
{
    public static int selectedCpuAvatar;       // CPU的头像
}
