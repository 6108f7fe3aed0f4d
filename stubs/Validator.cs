// Stand-in for Castle.Components.Validator, which no registry serves: ValidateLength and the check
// that the MonoRail binder and ActiveRecordValidationBase run.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Castle.Components.Validator {
    [AttributeUsage(AttributeTargets.Property)]
    public class ValidateLengthAttribute : Attribute {
        public readonly int Min, Max;

        public ValidateLengthAttribute(int min, int max) {
            Min = min;
            Max = max;
        }
    }

    public static class ValidatorRunner {
        /// <summary>One message for each property whose length falls outside its ValidateLength; null counts as empty.</summary>
        public static string[] GetErrors(object instance) {
            List<string> errors = new List<string>();
            foreach (PropertyInfo property in instance.GetType().GetProperties()) {
                foreach (ValidateLengthAttribute length in property.GetCustomAttributes(typeof(ValidateLengthAttribute), true)) {
                    int actual = Convert.ToString(property.GetValue(instance, null)).Length;
                    if (actual < length.Min || actual > length.Max) {
                        errors.Add(string.Format("{0} must have between {1} and {2} characters.", property.Name, length.Min, length.Max));
                    }
                }
            }
            return errors.ToArray();
        }
    }
}
