// TRANSITIONAL: declarations only, so the build can bind method bodies; replaced by the real classes.
namespace DiverPocket.BL { public class CalibrationEventArgs : System.EventArgs {} public class CalibrationController {} }
namespace DiverPocket.Gui { public class MethodClusterEditorEventArgs : System.EventArgs {} public class MethodEditorEventArgs : System.EventArgs {} }
namespace DiverPocket.Gui.Controls { public class MethodEditor : System.Windows.Forms.Control {} }
