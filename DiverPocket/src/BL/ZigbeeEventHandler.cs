/*
 * Declares delegate types for download progress, calibration, and calibration progress events,
 * each taking a sender and event args.
 */
using System;

namespace DiverPocket.BL
{
    public delegate void DownloadEventHandler(object sender, ProcessEventArgs e);   // Progress.
    public delegate void CalibrationEventHandler(object sender, CalibrationEventArgs e);
    public delegate void CalibrationProcessEventHandler(object sender, ProcessEventArgs e);
}
