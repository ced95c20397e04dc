// TRANSITIONAL: declarations only, so the build can bind method bodies; replaced by the real classes.
namespace Steema.TeeChart.Pocket { public class TChart : System.Windows.Forms.Control {} }
namespace Steema.TeeChart.Styles { public class FastLine {} public class Bar {} }
namespace Steema.TeeChart.Drawing { public class Graphics3D {} }
namespace Steema.TeeChart { public delegate void PaintChartEventHandler(object sender, Steema.TeeChart.Drawing.Graphics3D g); public enum LegendAlignments {Top} }
