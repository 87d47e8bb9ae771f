/*
 * Each method replaces every "{0}" in the I2 MainTranslation with a fixed amount string that uses
 * dots as thousands separators. Calls after the first find no "{0}" unless MainTranslation has
 * been reassigned.
 */
using UnityEngine;

public class ParamaterLocalization : MonoBehaviour
{
    //its changing {0} in local text
    public void EarnMoney()
    {
        // EarnMoney puts "500$" in place of the placeholder.
        I2.Loc.Localize.MainTranslation = I2.Loc.Localize.MainTranslation.Replace("{0}", "500$");
    }

    public void Money100k()
    {
        I2.Loc.Localize.MainTranslation = I2.Loc.Localize.MainTranslation.Replace("{0}", "100.000");
    }

    public void Money250k()
    {
        I2.Loc.Localize.MainTranslation = I2.Loc.Localize.MainTranslation.Replace("{0}", "250.000");
    }

    public void Money350k()
    {
        I2.Loc.Localize.MainTranslation = I2.Loc.Localize.MainTranslation.Replace("{0}", "350.000");
    }

    public void Money500k()
    {
        I2.Loc.Localize.MainTranslation = I2.Loc.Localize.MainTranslation.Replace("{0}", "500.000");
    }

    public void Money750k()
    {
        I2.Loc.Localize.MainTranslation = I2.Loc.Localize.MainTranslation.Replace("{0}", "750.000");
    }

    public void Money1m()
    {
        I2.Loc.Localize.MainTranslation = I2.Loc.Localize.MainTranslation.Replace("{0}", "1.000.000");
    }
}
