// Stand-in for CSkin's CCWin skin controls (not served by any registry): SkinButton keeps the state
// images and colours the designers set; the windows put those images into BackgroundImage themselves,
// and the button otherwise draws as a plain Button.
using System.Drawing;
using System.Windows.Forms;

namespace CCWin.SkinClass
{
    public enum ControlState
    {
        Normal
    }
}

namespace CCWin.SkinControl
{
    public class SkinButton : Button
    {
        public Color BaseColor { get; set; }
        public Color BorderColor { get; set; }
        public Color DownBaseColor { get; set; }
        public Color InnerBorderColor { get; set; }
        public Color MouseBaseColor { get; set; }
        public SkinClass.ControlState ControlState { get; set; }
        public bool IsDrawBorder { get; set; }
        public bool IsDrawGlass { get; set; }
        // 按下、鼠标悬停、平常三种状态的图片
        public Image DownBack { get; set; }
        public Image MouseBack { get; set; }
        public Image NormlBack { get; set; }
    }
}
