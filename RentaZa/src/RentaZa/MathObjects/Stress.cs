/*
 * Holds a stress in N/mm² and converts on the way in and out: kN/m² differs by a factor of 1000
 * and pascal by 1e6.
 */
namespace NorroRex.MathObjects
{
  public struct Stress
  {
    private double value_N_mm2;

    public double As_N_mm2 
    {
      get => value_N_mm2;
    }
    public double As_kN_m2
    {
      get => value_N_mm2 * 1000;
    }
    public double As_Pascal
    {
      get => value_N_mm2 * 1e6;
    }

    private Stress(double n_mm2)
    {
      this.value_N_mm2 = n_mm2;
    }  

    public static Stress From_N_mm2(double N_mm2)
    {
      return new Stress(N_mm2);
    }

    public static Stress From_kN_m2(double kN_m2)
    {
      // For example, 2500 kN/m² is stored as 2.5 N/mm², which As_Pascal reads back as 2.5e6.
      return new Stress(kN_m2 / 1000);
    }

    public static Stress From_Pascal(double Pascal)
    {
      return new Stress(Pascal / 1e6);
    }

    public override string ToString()
    {
      return As_N_mm2.ToString(NorroRex.Constants.Values.NumericFormat) + " N/mm2";
    }
  }
}
