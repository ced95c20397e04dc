namespace DiverPocket.BL
{
	/// <summary>
	/// Status of a monitoring location or monitoring point; the value is the image index of the
	/// location list.
	/// </summary>
	public enum MonitoringPointStatus
	{
		/// <summary>
		/// NotVisited
		/// </summary>
		NotVisited = 0,
		/// <summary>
		/// Visited
		/// </summary>
		Visited = 1,
		/// <summary>
		/// Completed
		/// </summary>
		Completed = 2,
		/// <summary>
		/// InformationRequired
		/// </summary>
		InformationRequired = 3
	}

	/// <summary>
	/// Status of an action of a monitoring point; the value is the image index of the action list.
	/// </summary>
	public enum MonitoringPointActionStatus
	{
		/// <summary>
		/// NotVisited
		/// </summary>
		NotVisited = 0,
		/// <summary>
		/// Visited
		/// </summary>
		Visited = 1,
		/// <summary>
		/// Completed
		/// </summary>
		Completed = 2,
		/// <summary>
		/// InformationRequired
		/// </summary>
		InformationRequired = 3
	}
}
