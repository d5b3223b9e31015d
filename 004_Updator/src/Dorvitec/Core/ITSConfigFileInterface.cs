
/*
 * Declares three small contracts: a validity check, loading from a named file, and a named
 * setting.
 */
namespace Dorvitec.Core
{
    public interface ICheck
    {
        bool IsValid();
     }

    public interface ISerilizeCfg
    {
        
        bool Load(string fname);
    }

    public interface ITSetting {

        string Name { get; }
    }
}
