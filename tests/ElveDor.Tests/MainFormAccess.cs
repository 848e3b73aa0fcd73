/*
 * Lets the tests run one-off SQL on a test database and reach the main form's private fields and
 * methods by name through reflection. Each SQL helper opens its own connection and closes it after
 * one command.
 */
using System.Data.SqlClient;
using System.Reflection;
using System.Windows.Forms;

namespace ElveDor.Tests
{
    /// <summary>Plain SQL on a test database and access to the main form's private fields and handlers.</summary>
    public static class MainFormAccess
    {
        public static string Scalar(string cs, string sql)
        {
            using (var conn = new SqlConnection(cs))
            using (var cmd = new SqlCommand(sql, conn))
            {
                conn.Open();
                // A missing row gives null and a NULL column gives DBNull, whose ToString is "".
                // Both therefore read as "".
                return (cmd.ExecuteScalar() ?? "").ToString();
            }
        }

        public static void Execute(string cs, string sql)
        {
            using (var conn = new SqlConnection(cs))
            using (var cmd = new SqlCommand(sql, conn))
            {
                conn.Open();
                cmd.ExecuteNonQuery();
            }
        }

        public static FieldInfo FieldOf(string name)
        {
            // Looks up instance fields, public and non-public, on the main form type. It returns
            // null when no field has that name.
            return typeof(global::ElveDor.ElveDor).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
        }

        public static T Field<T>(object form, string name) { return (T)FieldOf(name).GetValue(form); }

        public static void SetField(object form, string name, object value) { FieldOf(name).SetValue(form, value); }

        public static void Text(object form, string control, string text) { Field<Control>(form, control).Text = text; }

        public static object Call(object form, string method, params object[] args)
        {
            var m = typeof(global::ElveDor.ElveDor).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            // Passing null and EventArgs.Empty as args lets a test call an event handler the way a
            // click would.
            try { return m.Invoke(form, args); }
            catch (TargetInvocationException ex) { throw ex.InnerException; }
        }

        public static T Call<T>(object form, string method, params object[] args) { return (T)Call(form, method, args); }
    }
}
