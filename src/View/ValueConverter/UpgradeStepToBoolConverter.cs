/*
 * Converts an UpgradeStep to a bool for bindings: the parameter is parsed as an integer step, and
 * the result is true once the bound step has reached or passed it, e.g. parameter "2" with step
 * value 3 gives true.
 */
using System;
using System.Windows.Data;
using System.Windows;
using QuadaVel.ProPlusUpdater.Model;

namespace QuadaVel.ProPlusUpdater.View.ValueConverter
{
    class UpgradeStepToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
        System.Globalization.CultureInfo culture)
        {
            var step = (UpgradeStep)value;
            return step >= (UpgradeStep)Int32.Parse(parameter.ToString());
        }

        public object ConvertBack(object value, Type targetType, object parameter,
        System.Globalization.CultureInfo culture)
        {
            var result = (bool)value;
            if (result == false)
            {
                // An unchecked state maps back to no step; a checked one maps back to the
                // parameter's step.
                return null;
            }

            return (UpgradeStep)Int32.Parse(parameter.ToString());
        }
    }
}
