// TRANSITIONAL: declarations only, so the build can bind method bodies; replaced by the real classes.
namespace DiverPocket.BL { public class LoggerCommand {} }
