// TRANSITIONAL: declarations only, so the build can bind method bodies; replaced by the real classes.
namespace Microsoft.WindowsCE.Forms { public class InputPanel : System.ComponentModel.Component {} }
