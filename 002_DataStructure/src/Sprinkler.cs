/*
 * Describes sprinkler heads and the lookup lists around them. Sprinkler stores one head's
 * catalogue data, spacing limits and design values, and its two methods derive the flow Qt = K *
 * sqrt(pressure). SetDefaultQtAndPressure raises the minimum pressure until the flow per sprinkler
 * area meets the minimum density, and SetQt recomputes Qt from the pressure finally chosen.
 * Sprinklers, SprinklerDNs and SprinklersStartTemperatureList wrap lists, SprinklerDN pairs a K
 * value with a DN, SprinklerStartTemperature records a temperature entry with its colour codes,
 * and StandardToString gives the display text of a SprinklerStandard.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DataStructure
{
    public class Sprinkler
    {
        private int id;
        private string name;
        private string standard;
        /// <summary>
        /// SprinklerType alone starts as string.Empty; the other strings start null.
        /// </summary>
        private string sprinklerType = string.Empty;
        private string sprinklerOrientation;
        private string responseTimeIndex;
        private string occupancyHazard;
        private double minimumDensity;
        private double kFactor;
        private double dNMm;
        private string dNInch;
        /// <summary>
        /// The minimum pressure is the design input that SetDefaultQtAndPressure may raise in
        /// place. The calculated pressure receives the final value and is what SetQt reads.
        /// </summary>
        private double minimumPressureAtSprinkler;
        private double calculatedPressureAtSprinkler;

        private double maximumProtectionAreaOfCoveragePerSprinkler;
        private double minimumProtectionAreaOfCoveragePerSprinkler;

        private double maksimumDistanceBetweenSprinklers;
        private double minimumDistanceBetweenSprinklers;
        private double maximumDistanceFromWall;
        private string alert;
        private double minimumDistanceFromWall;
        private double operatingRangeRadius;
        private string dwg;
        private double minimumCalculateArea;
        private int sprinklerCount;
        private string typeOfInstallation;
        private bool isApplication;
        private string startTemp;
        private double elevation;
        private double qt;

        public int Id
        {
            get { return id; }
            set { id = value; }
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public string Standard
        {
            get { return standard; }
            set { standard = value; }
        }

        public string SprinklerType
        {
            get { return sprinklerType; }
            set { sprinklerType = value; }
        }

        public string SprinklerOrientation
        {
            get { return sprinklerOrientation; }
            set { sprinklerOrientation = value; }
        }

        public string ResponseTimeIndex
        {
            get { return responseTimeIndex; }
            set { responseTimeIndex = value; }
        }

        public string OccupancyHazard
        {
            get { return occupancyHazard; }
            set { occupancyHazard = value; }
        }

        public double MinimumDensity
        {
            get { return minimumDensity; }
            set { minimumDensity = value; }
        }

        public double KFactor
        {
            get { return kFactor; }
            set { kFactor = value; }
        }

        public double MinimumPressureAtSprinkler
        {
            get { return minimumPressureAtSprinkler; }
            set { minimumPressureAtSprinkler = value; }
        }

        public double MaximumProtectionAreaOfCoveragePerSprinkler
        {
            get { return maximumProtectionAreaOfCoveragePerSprinkler; }
            set { maximumProtectionAreaOfCoveragePerSprinkler = value; }
        }

        public double MinimumProtectionAreaOfCoveragePerSprinkler
        {
            get { return minimumProtectionAreaOfCoveragePerSprinkler; }
            set { minimumProtectionAreaOfCoveragePerSprinkler = value; }
        }

        public double MaksimumDistanceBetweenSprinklers
        {
            get { return maksimumDistanceBetweenSprinklers; }
            set { maksimumDistanceBetweenSprinklers = value; }
        }

        public double MinimumDistanceBetweenSprinklers
        {
            get { return minimumDistanceBetweenSprinklers; }
            set { minimumDistanceBetweenSprinklers = value; }
        }

        public double MaximumDistanceFromWall
        {
            get { return maximumDistanceFromWall; }
            set { maximumDistanceFromWall = value; }
        }

        public string Alert
        {
            get { return alert; }
            set { alert = value; }
        }
        public double MinimumDistanceFromWall
        {
            get { return minimumDistanceFromWall; }
            set { minimumDistanceFromWall = value; }
        }

        public double OperatingRangeRadius
        {
            get { return operatingRangeRadius; }
            set { operatingRangeRadius = value; }
        }

        public string Dwg
        {
            get { return dwg; }
            set { dwg = value; }
        }

        public double MinimumCalculateArea
        {
            get { return minimumCalculateArea; }
            set { minimumCalculateArea = value; }
        }

        public int SprinklerCount
        {
            get { return sprinklerCount; }
            set { sprinklerCount = value; }
        }

        public string TypeOfInstallation
        {
            get { return typeOfInstallation; }
            set { typeOfInstallation = value; }
        }

        public bool IsApplication
        {
            get { return isApplication; }
            set { isApplication = value; }
        }

        public string StartTemp
        {
            get { return startTemp; }
            set { startTemp = value; }
        }

        public double Elevation
        {
            get { return elevation; }
            set { elevation = value; }
        }

        public double Qt
        {
            get { return qt; }
            set { qt = value; }
        }

        public double CalculatedPressureAtSprinkler
        {
            get { return calculatedPressureAtSprinkler; }
            set { calculatedPressureAtSprinkler = value; }
        }

        public double DNMm
        {
            get { return dNMm; }
            set { dNMm = value; }
        }

        public string DNInch
        {
            get { return dNInch; }
            set { dNInch = value; }
        }

        /// <summary>
        /// Computes Qt from K and the minimum pressure. It then takes Globals.CalculationPow
        /// divided by the count of Globals.SprinklersToCalculate, passes that through
        /// Globals.ConvertAreaByUnit and divides by 1 000 000 to get the area, and the density is q
        /// = Qt / area. The method overwrites MinimumPressureAtSprinkler, so calling it again with
        /// unchanged Globals starts from the raised value, finds q already above the minimum and
        /// changes nothing.
        /// </summary>
        public void SetDefaultQtAndPressure()
        {
            Qt = KFactor * Math.Sqrt(MinimumPressureAtSprinkler);

            // Because area is a double, an area of 0 makes q infinite, or NaN when Qt is 0.
            // Neither compares below MinimumDensity, so the pressure raise is skipped.
            double area = Globals.ConvertAreaByUnit(Globals.CalculationPow / Globals.SprinklersToCalculate.Count) / 1000000;
            double q = (Qt / area);

            // Once the loop starts it exits only above MinimumDensity + 0.05, a margin so the
            // result is not right at the limit. If the pressure or K is 0, the loop is skipped.
            if (q < MinimumDensity && KFactor > 0 && MinimumPressureAtSprinkler > 0)
            {
                // Each pass raises the pressure by 1% of its current value, so the growth
                // compounds. Example: K 57, pressure 1, area 12 and MinimumDensity 5 give Qt 57
                // and q 4.75. After 12 passes q is about 5.042, still under 5.05. After 13 passes
                // the pressure is about 1.138, Qt about 60.81 and q about 5.067, so the loop
                // stops.
                while (q < (MinimumDensity + 0.05))
                {
                    /******************wyliczenia gęstości****************************/
                    MinimumPressureAtSprinkler = MinimumPressureAtSprinkler + (MinimumPressureAtSprinkler * 0.01);
                    Qt = KFactor * Math.Sqrt(MinimumPressureAtSprinkler);
                    q = (Qt / area);
                    /*****************************************************************/
                }
            }
            // Reached on every path, so CalculatedPressureAtSprinkler always equals the possibly
            // raised minimum pressure when the method returns.
            CalculatedPressureAtSprinkler = MinimumPressureAtSprinkler;
        }

        /// <summary>
        /// Uses CalculatedPressureAtSprinkler, not the minimum pressure, so it refreshes Qt
        /// whenever that pressure has been changed. Called straight after SetDefaultQtAndPressure,
        /// it gives the same Qt.
        /// </summary>
        public void SetQt()
        {
            Qt = KFactor * Math.Sqrt(CalculatedPressureAtSprinkler);
        }

    }

    /// <summary>
    /// Pairs a K factor with an integer DN; SprinklerDNs holds a list of these, created empty.
    /// </summary>
    public class SprinklerDN
    {
        public double K { get; set; }
        public int DN { get; set; }

    }

    public class SprinklerDNs
    {
        private List<SprinklerDN> sprinklerDNList = new List<SprinklerDN>();

        public List<SprinklerDN> SprinklerDNList { get => sprinklerDNList; set => sprinklerDNList = value; }
    }

    /// <summary>
    /// The list has no initializer, so SprinklerList must be assigned before AddSprinkler,
    /// FindSprinkler or Clear is used.
    /// </summary>
    public class Sprinklers
    {
        private List<Sprinkler> sprinklerList;

        public List<Sprinkler> SprinklerList
        {
            get { return sprinklerList; }
            set { sprinklerList = value; }
        }

        /// <summary>
        /// Null sprinklers are ignored; duplicates, including repeated Ids, are added without a
        /// check.
        /// </summary>
        public void AddSprinkler(Sprinkler sp)
        {
            if (sp != null) sprinklerList.Add(sp);
        }

        /// <summary>
        /// Returns the index of the first sprinkler with that Id, or -1 if there is none, so later
        /// duplicates are never found. For example, Ids [3, 7, 7] with id 7 give 1.
        /// </summary>
        public int FindSprinkler(int id)
        {
            for (int i = 0; i < sprinklerList.Count; i++)
            {
                if (sprinklerList[i].Id == id) return i;
            }
            return -1;
        }

        /// <summary>
        /// Empties the existing list in place, so any holder of the same List reference sees it
        /// cleared.
        /// </summary>
        public void Clear()
        {
            SprinklerList.Clear();
        }
    }

    public class SprinklersStartTemperatureList
    {
        /// <summary>
        /// This list has no initializer either and is null until assigned.
        /// </summary>
        private List<SprinklerStartTemperature> sprinklerStartTemperatureList;

        public List<SprinklerStartTemperature> SprinklerStartTemperatureList
        {
            get { return sprinklerStartTemperatureList; }
            set { sprinklerStartTemperatureList = value; }
        }
    }

    public static class SprinklerStandardString
    {
        /// <summary>
        /// Extension method on SprinklerStandard that returns its display text. Any value not
        /// matched, such as one cast from an unlisted number, falls back to the PN-EN 12845 text,
        /// the same as PN_EN_12845 itself.
        /// </summary>
        public static string StandardToString(this SprinklerStandard std)
        {
            switch (std)
            {
                case SprinklerStandard.PN_EN_12845:
                    {
                        return "PN-EN 12845";
                    }
                case SprinklerStandard.NFPA_13:
                    {
                        return "NFPA-13";
                    }
                case SprinklerStandard.VdS:
                    {
                        return "VdS CEA 4001pl";
                    }
                default:
                    {
                        return "PN-EN 12845";
                    }
            }
        }
    }

    /// <summary>
    /// Plain record of one start temperature entry. The temperature, classification and colour
    /// codes are kept as text, so they are not compared numerically.
    /// </summary>
    public class SprinklerStartTemperature
    {
        private int id;
        private string standard;
        private string sprinklerType;
        private string nominalOperatingTemperature;
        private string liquidColorCode;
        private string yokeArmsColorCode;
        private string temperatureClassification;

        public int Id
        {
            get { return id; }
            set { id = value; }
        }

        public string Standard
        {
            get { return standard; }
            set { standard = value; }
        }

        public string SprinklerType
        {
            get { return sprinklerType; }
            set { sprinklerType = value; }
        }

        public string NominalOperatingTemperature
        {
            get { return nominalOperatingTemperature; }
            set { nominalOperatingTemperature = value; }
        }

        public string LiquidColorCode
        {
            get { return liquidColorCode; }
            set { liquidColorCode = value; }
        }

        public string YokeArmsColorCode
        {
            get { return yokeArmsColorCode; }
            set { yokeArmsColorCode = value; }
        }

        public string TemperatureClassification
        {
            get { return temperatureClassification; }
            set { temperatureClassification = value; }
        }

    }
}
