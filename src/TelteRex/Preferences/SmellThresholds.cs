/*
 * Holds the single shared set of smell switches and thresholds: getInstance returns one static
 * SmellThresholds, whose DTO starts with the defaults listed here. Most smells pair a bool flag
 * with one or more thresholds of the same prefix, while some have only a flag. The returned DTO is
 * the live object, so changes made through it are visible to every other caller.
 */
namespace TelteRex.Preferences
{
    // Each smell's on/off flag and thresholds, with their default values.
    public class SmellThresholdDTO
    {
        // implementation smells
        public bool LNG_MTH { get; set; } = true;
        /// <summary>
        /// Its default of 100 equals MLOC in MetricThresholdDTO, and the CMP_MTH and LNG_PL
        /// defaults of 8 and 5 equal CC and PC there. The values are stored separately, though, so
        /// changing one set leaves the other untouched.
        /// </summary>
        public int LNG_MTH_Threshold { get; set; } = 100;
        public bool CMP_MTH { get; set; } = true;
        public int CMP_MTH_Threshold { get; set; } = 8;
        public bool LNG_PL { get; set; } = true;
        public int LNG_PL_Threshold { get; set; } = 5;
        public bool LNG_ID { get; set; } = true;
        public int LNG_ID_Threshold { get; set; } = 30;
        public bool LNG_STMT { get; set; } = true;
        public int LNG_STMT_Threshold { get; set; } = 120;
        public bool CMP_COND { get; set; } = true;
        public int CMP_COND_Threshold { get; set; } = 3;
        /// <summary>
        /// From here through MIS_DEF the smells have a flag and no threshold.
        /// </summary>
        public bool VIR_CON { get; set; } = true;
        public bool EPT_CTCH { get; set; } = true;
        public bool MGC_NO { get; set; } = true;
        public bool DUP_COD { get; set; } = true;
        public bool MIS_DEF { get; set; } = true;

        // abstraction smells
        public bool UNN_ABS { get; set; } = true;
        public int UNN_ABS_Threshold { get; set; } = 5;
        public bool IMP_ABS { get; set; } = true;
        public int IMP_ABS_Threshold { get; set; } = 100;
        public bool MUL_ABS { get; set; } = true;
        /// <summary>
        /// MUL_ABS has three thresholds of mixed types: a fractional one here and two integers
        /// after it.
        /// </summary>
        public double MUL_ABS_Threshold { get; set; } = 0.8;
        public int MUL_ABS_Threshold2 { get; set; } = 7;
        public int MUL_ABS_Threshold3 { get; set; } = 7;
        public bool UNUT_ABS { get; set; } = true;
        public bool DUP_ABS { get; set; } = true;
        public int DUP_ABS_Threshold { get; set; } = 5;

        // encapsulation smells
        public bool DEF_ENC { get; set; } = true;
        public bool UXP_ENC { get; set; } = true;

        // modularization smells
        public bool BRO_MOD { get; set; } = true;
        public int BRO_MOD_Threshold { get; set; } = 5;
        public bool INS_MOD { get; set; } = true;
        public int INS_MOD_Threshold { get; set; } = 20;
        /// <summary>
        /// INS_MOD has three separate integer thresholds with defaults of 20, 30 and 100.
        /// </summary>
        public int INS_MOD_Threshold2 { get; set; } = 30;
        public int INS_MOD_Threshold3 { get; set; } = 100;
        public bool HUB_MOD { get; set; } = true;
        public int HUB_MOD_Threshold { get; set; } = 20;
        public int HUB_MOD_Threshold2 { get; set; } = 20;
        public bool CYC_MOD { get; set; } = true;

        // hierarchy smells
        public bool WID_HIE { get; set; } = true;
        public int WID_HIE_Threshold { get; set; } = 10;
        public bool DEE_HIE { get; set; } = true;
        /// <summary>
        /// The default of 6 equals DIT in MetricThresholdDTO, but it is stored separately there as
        /// well.
        /// </summary>
        public int DEE_HIE_Threshold { get; set; } = 6;
        public bool MUL_HIE { get; set; } = true;
        public bool CYC_HIE { get; set; } = true;
        public bool REB_HIE { get; set; } = true;
        public bool UNF_HIE { get; set; } = true;
        public bool MIS_HIE { get; set; } = true;
        public int MIS_HIE_Threshold { get; set; } = 2;
        public bool BRO_HIE { get; set; } = true;

        // architecture smells
        public bool A_CYC_MOD { get; set; } = true;
        public bool A_UNS_DEP { get; set; } = true;
        public bool A_AMB_INT { get; set; } = true;
        public bool A_GOD_COM { get; set; } = true;
        /// <summary>
        /// Architecture flags carry an A_ prefix that their thresholds' names lack, for example
        /// A_GOD_COM alongside GOD_COM_Threshold1.
        /// </summary>
        public int GOD_COM_Threshold1 { get; set; } = 30;
        public int GOD_COM_Threshold2 { get; set; } = 27000;
        public bool A_FEA_CON { get; set; } = true;
        public double FEA_CON_Threshold1 { get; set; } = 0.8;
        public int FEA_CON_Threshold2 { get; set; } = 5;
        public bool A_SCA_FUN { get; set; } = true;
        public int SCA_FUN_Threshold1 { get; set; } = 5;
        public bool A_DEN_STR { get; set; } = true;
        /// <summary>
        /// Unlike the other thresholds this one is a decimal, so code that assigns a double to it
        /// needs an explicit conversion.
        /// </summary>
        public decimal DEN_STR_Threshold { get; set; } = 5;
    }

    public class SmellThresholds
    {
        private static readonly SmellThresholds _instance = new SmellThresholds();
        /// <summary>
        /// Created once with the instance and never replaced here, so every
        /// getStoredSmellThresholdDTO call returns the same object.
        /// </summary>
        private SmellThresholdDTO _smellThresholdDTO = new SmellThresholdDTO();

        public static SmellThresholds getInstance()
        {
            return _instance;
        }

        public SmellThresholdDTO getStoredSmellThresholdDTO()
        {
            return _smellThresholdDTO;
        }
    }
}
