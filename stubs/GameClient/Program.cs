// Stand-in for the RenlaVel game client (main.exe), which Jogar starts: one empty window until it is closed.
using System.Windows.Forms;

static class Program
{
    [System.STAThread]
    static void Main() => Application.Run(new Form { Text = "RenlaVel" });
}
