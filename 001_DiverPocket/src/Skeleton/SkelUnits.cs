// TRANSITIONAL: declarations only, so the build can bind method bodies; replaced by the real classes.
namespace Telnetia.Ms.Units.UnitConverter { public class Pressure {} public class Length {} public class Temperature {} public class Conductivity{} }
