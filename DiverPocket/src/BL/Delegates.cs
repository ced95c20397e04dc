using System;
using DiverPocket.BL;

namespace DiverPocket.BL
{
    /// <summary>
    /// Represents the method that will handle the UnpackedDiverList event.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">A <see cref="UnpackedDiverListEventArgs"/> that contains the event data.</param>
    public delegate void UnpackedDiverListeEventHandler(object sender, UnpackedDiverListEventArgs e);

    /// <summary>
    /// Represents the method that handles project events.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">A <see cref="ProjectEventArgs"/> that contains the event data.</param>
    public delegate void ProjectEventHandler(object sender, ProjectEventArgs e);

    /// <summary>
    /// Represents the method that will handle the ReturnMData event.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">A <see cref="Telnetia.ZigBee.ReturnMDataEventArgs"/> that contains the event data.</param>
    public delegate void ReturnMDataEventHandler(object sender, Telnetia.ZigBee.ReturnMDataEventArgs e);

    /// <summary>
    /// Representing the Multi Download Finish EventHandler.
    /// </summary>
    public delegate void MultiDownloadFinishEventHandler();

    /// <summary>
    /// Representing the MultiDownload Button Control EventHandler.
    /// </summary>
    /// <param name="flag">disable-enable button's flag</param>
    public delegate void MultiDownloadButtonControlEventHandler(int flag);
}
