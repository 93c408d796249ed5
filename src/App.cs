namespace WallMeasurementChecker
{
    public class App
    {
        /// <summary>
        /// The settings that the commands measure against.
        /// </summary>
        public static WallMeasureSetting wallMeasureSetting = new WallMeasureSetting();
    }
}
