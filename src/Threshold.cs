/*
 * Holds a warning and a critical level for one named statistic and turns a measured value into
 * Critical, Warning or Available. The fields are data members, so a threshold serializes with its
 * template, and every property but Name can be set. DefaultLevel gives, for each operator, a level
 * that the comparison in Fires never meets. HasWarningThreshold and HasCriticalThreshold treat a
 * level equal to that default as unset. CalculateStatus tests only the levels that are set, so a
 * threshold left at its defaults always reports Available.
 */
using System;
using System.Runtime.Serialization;

namespace WmiMonitor
{
    /// <summary>
    /// Warning and critical levels for one statistic. A level equal to DefaultLevel of the
    /// operator never fires, and counts as no threshold.
    /// </summary>
    [Serializable]
    [DataContract(Name = "Threshold", Namespace = "http://schemas.valtemex.com/2007/08/APM")]
    public class Threshold
    {
        [DataMember(Name = "Name", Order = 1)]
        private string name = string.Empty;
        [DataMember(Name = "WarnLevel", Order = 1)]
        private double warnLevel;
        [DataMember(Name = "CriticalLevel", Order = 1)]
        private double criticalLevel;
        [DataMember(Name = "ThresholdOperator", Order = 1)]
        private ThresholdOperator thresholdOperator;
        [DataMember(Name = "IsForTemplate", Order = 1)]
        private bool isForTemplate;

        /// <summary>
        /// The levels are not checked, so passing DefaultLevel(op) for either one leaves that level
        /// unset.
        /// </summary>
        public Threshold(double warning, double critical, string name, bool forTemplate, ThresholdOperator op)
        {
            this.warnLevel = warning;
            this.criticalLevel = critical;
            this.name = name;
            this.isForTemplate = forTemplate;
            this.thresholdOperator = op;
        }

        public string Name
        {
            get { return name; }
        }

        public double WarnLevel
        {
            get { return warnLevel; }
            set { warnLevel = value; }
        }

        public double CriticalLevel
        {
            get { return criticalLevel; }
            set { criticalLevel = value; }
        }

        /// <summary>
        /// Changing the operator changes which level counts as unset. A warning level of
        /// double.MaxValue is unset under Greater, but under Less it becomes a real threshold that
        /// almost any value fires.
        /// </summary>
        public ThresholdOperator ThresholdOperator
        {
            get { return thresholdOperator; }
            set { thresholdOperator = value; }
        }

        public bool IsForTemplate
        {
            get { return isForTemplate; }
            set { isForTemplate = value; }
        }

        public bool HasWarningThreshold
        {
            // Equals rather than ==, so that the NaN default of Equal compares as the default.
            get { return !warnLevel.Equals(DefaultLevel(thresholdOperator)); }
        }

        public bool HasCriticalThreshold
        {
            get { return !criticalLevel.Equals(DefaultLevel(thresholdOperator)); }
        }

        public bool HasNoThresholds
        {
            get { return !HasWarningThreshold && !HasCriticalThreshold; }
        }

        /// <summary>
        /// The level that never fires for the operator: no value is greater than double.MaxValue,
        /// less than double.MinValue, or equal to NaN.
        /// </summary>
        public static double DefaultLevel(ThresholdOperator op)
        {
            switch (op)
            {
                case ThresholdOperator.Greater:
                case ThresholdOperator.GreaterOrEqual:
                    return double.MaxValue;
                case ThresholdOperator.Less:
                case ThresholdOperator.LessOrEqual:
                    return double.MinValue;
                // Equal lands here, as does any operator not named in the cases above.
                default:
                    return double.NaN;
            }
        }

        /// <summary>
        /// Critical is checked first, so a value past both levels is Critical.
        /// </summary>
        public Status CalculateStatus(double value)
        {
            // Example with Greater, warning 80 and critical 90: a value of 95 fires here and
            // returns Critical. A value of 85 fails this test but passes the warning test, giving
            // Warning. A value of 70 gives Available.
            if (HasCriticalThreshold && Fires(value, criticalLevel))
            {
                return Status.Critical;
            }
            if (HasWarningThreshold && Fires(value, warnLevel))
            {
                return Status.Warning;
            }
            return Status.Available;
        }

        private bool Fires(double value, double level)
        {
            switch (thresholdOperator)
            {
                case ThresholdOperator.Greater:
                    return value > level;
                case ThresholdOperator.GreaterOrEqual:
                    return value >= level;
                case ThresholdOperator.Equal:
                    return value == level;
                case ThresholdOperator.LessOrEqual:
                    return value <= level;
                // Less lands here, as does any operator not named in the cases above.
                default:
                    return value < level;
            }
        }

        /// <summary>
        /// MemberwiseClone copies all five fields. The only reference among them is the string
        /// name, which cannot be changed, so the copy and the original share nothing that can
        /// change.
        /// </summary>
        public Threshold Clone()
        {
            return (Threshold)MemberwiseClone();
        }
    }
}
