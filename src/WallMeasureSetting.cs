namespace WallMeasurementChecker
{
    /// <summary>
    /// The brick module in millimetres: a brick's length and the joint between two bricks.
    /// </summary>
    public class WallMeasureSetting
    {
        public double BrickMeasure { get; set; } = 240;
        public double JointMeasure { get; set; } = 10;
    }
}
