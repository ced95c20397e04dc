/*
 * Mutable holder for the six unit choices, one per category, which ApplicationUnitController fills
 * from the database and updates on save.
 */
namespace DiverPocket.BL
{
	/// <summary>
	/// This class contains all current application unit selections.
	/// </summary>
	public class ApplicationUnitSelections
	{
		/// <summary>
		/// Any of these can be null when a stored ID was not found in its category.
		/// </summary>
		private ApplicationUnit lengthUnit;
		private ApplicationUnit diverPressureUnit;
		private ApplicationUnit temperatureUnit;
		private ApplicationUnit barometricPressureUnit;
		private ApplicationUnit conductivityUnit;
		private ApplicationUnit flowmanUnit;

		public ApplicationUnitSelections()
		{

		}

		public ApplicationUnit LengthUnit
		{
			get{ return lengthUnit;}
			set{ lengthUnit = value;}
		}
		
		public ApplicationUnit DiverPressureUnit
		{
			get{ return diverPressureUnit;}
			set{ diverPressureUnit = value; }
		}		

		public ApplicationUnit TemperatureUnit
		{
			get{ return temperatureUnit;}
			set{ temperatureUnit = value;}			
		}		

		public ApplicationUnit BarometricPressureUnit
		{
			get{ return barometricPressureUnit;}
			set{ barometricPressureUnit = value;}		
		}	
	
		public ApplicationUnit ConductivityUnit
		{
			get{ return conductivityUnit;}
			set{ conductivityUnit =value;}
		}	
		
		public ApplicationUnit FlowmanUnit
		{
			get{ return flowmanUnit;}
			set{ flowmanUnit = value;}
		}
	}
}
