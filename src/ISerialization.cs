/*
 * Declares one parameterless Save operation for implementing types to supply.
 */
namespace BelviNo
{
    using System.Windows.Controls.Primitives;

    public interface ISerialization
    {
        void Save();
    }
}
