/*
 * Two helpers: one turns a list of objects into a DataTable, and the other adds a value to a
 * ComboBox only when it is new.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.ComponentModel;
using System.Windows.Forms;

namespace DataStructure
{
    public static class Tools
    {

        /// <summary>
        /// Columns come from the properties of T as declared, not from each item's runtime type. A
        /// Nullable property such as int? becomes an int column, and null values are written as
        /// DBNull.
        /// </summary>
        public static DataTable ConvertToDataTable<T>(IList<T> data)
        {
            PropertyDescriptorCollection properties =
               TypeDescriptor.GetProperties(typeof(T));
            DataTable table = new DataTable();
            foreach (PropertyDescriptor prop in properties)
                table.Columns.Add(prop.Name, Nullable.GetUnderlyingType(prop.PropertyType) ?? prop.PropertyType);
            foreach (T item in data)
            {
                DataRow row = table.NewRow();
                foreach (PropertyDescriptor prop in properties)
                    row[prop.Name] = prop.GetValue(item) ?? DBNull.Value;
                table.Rows.Add(row);
            }
            return table;
        }

        /// <summary>
        /// Skips an empty value and any value equal to an existing item's ToString text, so the
        /// comparison is case-sensitive.
        /// </summary>
        public static void AddComboBoxItem(ref ComboBox cb, string val)
        {
            if (val == string.Empty) return;
            for (int i = 0; i < cb.Items.Count; i++)
            {
                if (cb.Items[i].ToString() == val) return;
            }
            cb.Items.Add(val);
        }
    }
}
