using System;

namespace FMGeometry
{
    /// <summary>A pen plotter; Resolution is the world length of one plotter step.</summary>
    [Serializable]
    public class PlotDevice
    {
        public double Resolution { get; set; } = 1;

        public PlotDevice()
        {
        }

        public PlotDevice(double resolution)
        {
            Resolution = resolution;
        }
    }
}
