/*
 * Holds the values of one movement record as flat settable properties: int keys and counters,
 * decimal quantities, non-nullable dates and many text fields. These are followed by groups of
 * text fields that share P_, RIFP_R_, T_, D_, I_ and C_ prefixes. The constructor calls Clear,
 * which resets most members to an empty string, zero or DateTime.MinValue, so reading a fresh
 * instance seldom meets null. Members that Clear does not assign keep the language defaults, which
 * for strings means null; these are marked below.
 */
using System;


namespace SolteTra
{
	public class RIF_MOVIM : IoggettoDB
	{




		/// <summary>
		/// Clear never assigns DITTA, so it stays null until a caller sets it.
		/// </summary>
		public string DITTA { get; set; } 
		public int RIF_ANNO { get; set; } 
		public int RIFNUMMOV { get; set; } 
		/// <summary>
		/// Every DateTime property in this class is non-nullable, and Clear sets each one to
		/// DateTime.MinValue. An absent date therefore has to be detected by comparing with
		/// MinValue, not with null.
		/// </summary>
		public DateTime RIFDATAMOV { get; set; } 
		public string RIFTIPOMOV { get; set; } 
		public string RIFCODCER { get; set; } 
		public int RIFPPROV { get; set; } 
		public int RIFSTATOFIS { get; set; } 
		public string RIFUNMIS { get; set; } 
		/// <summary>
		/// Quantities use decimal, so amounts keep exact base-10 digits without binary
		/// floating-point rounding.
		/// </summary>
		public decimal RIFQTAMOV { get; set; } 
		public decimal RIFQTADEST { get; set; } 
		public int RIFPRODUT { get; set; } 
		public int RIFINTERM { get; set; } 
		public int RIFCOMMERC { get; set; } 
		public string RIFDESTINA { get; set; } 
		public string FORM_SERIE { get; set; } 
		public int FORM_NUM { get; set; } 
		public string FORM_ANNO { get; set; } 
		public DateTime FORM_DATAMOV { get; set; } 
		public string MOV_NOTE { get; set; } 
		public string RIF_SMAL { get; set; } 
		public string RIF_RECU { get; set; } 
		public string cpccchk { get; set; } 
		public int RIGA_REG { get; set; } 
		public int PAG_REG { get; set; } 
		public int ANNO_REG { get; set; } 
		public int RIF_DESTIN { get; set; } 
		public int RIFSERIE { get; set; } 
		public int RIF_DESTIN_IMPRIGA { get; set; } 
		public string RIF_DESTIN_IMPANR { get; set; } 
		public DateTime RIF_DESTIN_IMPAdt { get; set; } 
		public string RIF_PERI { get; set; } 
		public DateTime TRASP_DATA { get; set; } 
		public int TRASP_ORA { get; set; } 
		public DateTime CONS_DATA { get; set; } 
		public int CONS_ORA { get; set; } 
		public int RIFPRODUT_R { get; set; } 
		public string PrelProdOld { get; set; } 
		public int RIFTRASPORT { get; set; } 
		public string RIF_ATT { get; set; } 
		public string ORI_URB { get; set; } 
		public string PILE_ACC { get; set; } 
		public string TRAT_PREV { get; set; } 
		public string TG_MEZZO { get; set; } 
		public string ESITO_TRASP { get; set; } 
		public int DISCA_ANNO { get; set; } 
		public int DISCA_MAGMOV { get; set; } 
		public int DISCA_RIGA { get; set; } 
		public string RIF_CARICO { get; set; } 
		public string FLG_MAN { get; set; } 
		public string IMMAG_FORM { get; set; } 
		public string DISCA_TIPO { get; set; } 
		public string PDF_ATT { get; set; } 
		public DateTime DT_ATT { get; set; } 
		public DateTime DT_4CP { get; set; } 
		public string INVIO_4CP { get; set; } 
		public string VVFIR { get; set; } 
		public string FLG_VVFIR { get; set; } 
		public decimal RIF_QTSED { get; set; } 
		public decimal RIF_QTLIQ { get; set; } 
		public string TG_RIMOR { get; set; } 
		public DateTime VALIDO_DA { get; set; } 
		public DateTime VALIDO_AL { get; set; } 
		public int RIF_ONU { get; set; } 
		public string RIF_GRIM { get; set; } 
		/// <summary>
		/// RIN_ANNO, RIN_SERIE and RIN_NUMMOV, and ANNO_PADRE, SERIE_PADRE and MOV_PADRE, are two
		/// int triples whose names echo RIF_ANNO, RIFSERIE and RIFNUMMOV. Clear zeroes all six.
		/// </summary>
		public int RIN_ANNO { get; set; } 
		public int RIN_SERIE { get; set; } 
		public int RIN_NUMMOV { get; set; } 
		public int ANNO_PADRE { get; set; } 
		public int SERIE_PADRE { get; set; } 
		public int MOV_PADRE { get; set; } 
		public string GENERA { get; set; } 
		public int RIF_REGISTRO { get; set; } 
		public string RIF_CHIMFIS { get; set; } 
		public DateTime ul_dv { get; set; } 
		/// <summary>
		/// ut_cv is int here but decimal in RIFI_REGISTRINUMER, RIF_SOGGETTI and RE_UNILOC. A value
		/// copied from those classes into this one needs an explicit cast and loses any fractional
		/// part.
		/// </summary>
		public int ut_cv { get; set; } 
		public string RIF_PRODUL { get; set; } 
		public string RE_INVIATO { get; set; } 
		public string RE_TIPO { get; set; } 
		public int RE_ANNO { get; set; } 
		public int RE_MOVRE { get; set; } 
		public string RE_GUID { get; set; } 
		public DateTime DATA_CRE { get; set; } 
		public string RE_STATO { get; set; } 
		public string RE_XML { get; set; } 
		/// <summary>
		/// Clear does not assign RIFCAUREN through RE_PROGRES. The strings among them start null,
		/// the numbers start at zero, and RE_TRANS, the only bool in the class, starts false.
		/// </summary>
		public string RIFCAUREN { get; set; } 
		public int RIFINTERM2 { get; set; } 
		public int RIFINTERM3 { get; set; } 
		public int RIFINTERM4 { get; set; } 
		public string RIFISODEST { get; set; } 
		public string RIFISOIMP { get; set; } 
		public bool RE_TRANS { get; set; } 
		public string RE_TRANSTIPO { get; set; } 
		public decimal RE_RESPINTA { get; set; } 
		public string RE_UMRES { get; set; } 
		public string RE_RESCAU { get; set; } 
		public string RE_NOTARES { get; set; } 
		public string RE_MOVIMENTO { get; set; } 
		/// <summary>
		/// RE_PROGRES is Int64, so it can go past 2,147,483,647, the ceiling of the int counters
		/// such as RIFNUMMOV.
		/// </summary>
		public Int64 RE_PROGRES { get; set; } 
		/// <summary>
		/// Clear also skips RIFDESCER, so it starts null, while RENTRIFIR and RIF_RENTRI below it
		/// are emptied.
		/// </summary>
		public string RIFDESCER { get; set; } 
		public string RENTRIFIR { get; set; } 
		public string RIF_RENTRI { get; set; } 
		/// <summary>
		/// Clear skips RIFTRALBO as well, so it starts null.
		/// </summary>
		public string RIFTRALBO { get; set; } 


		/// <summary>
		/// From here the properties are grouped by prefix and share suffixes such as DENO, COFI and
		/// IVA. Clear empties or zeroes every one of them, so none of the grouped fields starts
		/// null.
		/// </summary>
		public string P_DENO { get; set; } 
		public string P_COFI { get; set; } 
		public string P_IVA { get; set; } 
		public string P_INDI { get; set; } 
		public string P_CAP { get; set; } 
		public string P_CITTA { get; set; } 
		public string P_PR { get; set; } 

		public string RIFP_R_DENO { get; set; } 
		public string RIFP_R_INDI { get; set; } 
		public string RIFP_R_CAP { get; set; } 
		public string RIFP_R_CITTA { get; set; } 
		public string RIFP_R_PR { get; set; } 

		public string T_DENO { get; set; } 
		public string T_COFI { get; set; } 
		public string T_IVA { get; set; } 
		public string RAGDES { get; set; } 
		public string D_COFI { get; set; } 
		public string D_IVA { get; set; } 
		/// <summary>
		/// The I_ fields form four parallel sets of DENO, COFI, IVA and ALBO. The first set has no
		/// digit and the rest end in 2, 3 and 4, so a name built as I_DENO plus a number only
		/// matches for 2 to 4.
		/// </summary>
		public string I_DENO { get; set; } 
		public string I_COFI { get; set; } 
		public string I_IVA { get; set; } 
		public string I_ALBO { get; set; } 
		public string I_DENO2 { get; set; } 
		public string I_COFI2 { get; set; } 
		public string I_IVA2 { get; set; } 
		public string I_ALBO2 { get; set; } 
		public string I_DENO3 { get; set; } 
		public string I_COFI3 { get; set; } 
		public string I_IVA3 { get; set; } 
		public string I_ALBO3 { get; set; } 
		public string I_DENO4 { get; set; } 
		public string I_COFI4 { get; set; } 
		public string I_IVA4 { get; set; } 
		public string I_ALBO4 { get; set; } 
		public string C_DENO { get; set; } 
		public string C_COFI { get; set; } 
		public string C_IVA { get; set; } 
		public string C_ALBO { get; set; } 

		/// <summary>
		/// These four ints are the only numeric members of the grouped section. Because they are
		/// int, they drop any leading zeros a code value might have in text form.
		/// </summary>
		public int P_ISTATPROV { get; set; } 
		public int P_ISTATCOM { get; set; } 
		public int RIFP_R_IstatProv { get; set; } 
		public int RIFP_R_IstatComu { get; set; } 
		public string RIFISOEST_U { get; set; } 
		public string RIFESTERO_U { get; set; } 
		public string RIFISOEST { get; set; } 
		public string RIFESTERO { get; set; } 

		public string T_ESTERO { get; set; } 
		public string T_ISOEST { get; set; } 



		


		public RIF_MOVIM()
		{
			Clear();

		}

		/// <summary>
		/// Clear is private and in this class is called only from the constructor. A property added
		/// to the class is not reset unless a matching line is added here.
		/// </summary>
		private void Clear()
		{
			RIF_ANNO = 0;
			RIFNUMMOV = 0;
			RIFDATAMOV = DateTime.MinValue;
			RIFTIPOMOV = "";
			RIFCODCER = "";
			RIFPPROV = 0;
			RIFSTATOFIS = 0;
			RIFUNMIS = "";
			RIFQTAMOV = 0;
			RIFQTADEST = 0;
			RIFPRODUT = 0;
			RIFINTERM = 0;
			RIFCOMMERC = 0;
			RIFDESTINA = "";
			FORM_SERIE = "";
			FORM_NUM = 0;
			FORM_ANNO = "";
			FORM_DATAMOV = DateTime.MinValue ;
			MOV_NOTE = "";
			RIF_SMAL = "";
			RIF_RECU = "";
			cpccchk = "";
			RIGA_REG = 0; 
			PAG_REG = 0;
			ANNO_REG = 0;
			RIF_DESTIN = 0;
			RIFSERIE = 0;
			RIF_DESTIN_IMPRIGA = 0;
			RIF_DESTIN_IMPANR = "";
			RIF_DESTIN_IMPAdt = DateTime.MinValue;
			RIF_PERI = "";
			TRASP_DATA = DateTime.MinValue;
			TRASP_ORA = 0;
			CONS_DATA = DateTime.MinValue;
			CONS_ORA = 0;
			RIFPRODUT_R = 0;
			PrelProdOld = "";
			RIFTRASPORT = 0;
			RIF_ATT = "";
			ORI_URB = "";
			PILE_ACC = "";
			TRAT_PREV = "";
			TG_MEZZO = "";
			ESITO_TRASP = "";
			DISCA_ANNO = 0; 
			DISCA_MAGMOV = 0;
			DISCA_RIGA = 0;
			RIF_CARICO = "";
			FLG_MAN = "";
			IMMAG_FORM = "";
			DISCA_TIPO = "";
			PDF_ATT = "";
			DT_ATT = DateTime.MinValue;
			DT_4CP =DateTime.MinValue;
			INVIO_4CP = "";
			VVFIR = "";
			FLG_VVFIR = "";
			RIF_QTSED = 0;
			RIF_QTLIQ = 0;
			TG_RIMOR = "";
			VALIDO_DA = DateTime.MinValue;
			VALIDO_AL = DateTime.MinValue;
			RIF_ONU = 0;
			RIF_GRIM = "";
			RIN_ANNO = 0;
			RIN_SERIE = 0;
			RIN_NUMMOV = 0;
			ANNO_PADRE = 0;
			SERIE_PADRE = 0;
			MOV_PADRE = 0;
			GENERA = "";
			RIF_REGISTRO = 0;
			RIF_CHIMFIS = "";
			// ul_dv is reset to DateTime.MinValue here, whereas RIFI_REGISTRINUMER fills its own
			// ul_dv from the clock.
			ul_dv = DateTime.MinValue;
			ut_cv = 0;
			RIF_PRODUL = "";
			RE_INVIATO = "";
			RE_TIPO = "";
			RE_ANNO = 0;
			RE_MOVRE = 0;
			RE_GUID = "";
			DATA_CRE = DateTime.MinValue;
			RE_STATO = "";
			RENTRIFIR = "";
			RIF_RENTRI = "";
			RE_XML = "";
			P_DENO = "";
			P_COFI = "";
			P_IVA = "";
			P_INDI = "";
			P_CAP = "";
			P_CITTA = "";
			P_PR = "";
			RIFP_R_DENO = "";
			RIFP_R_INDI = "";
			RIFP_R_CAP = "";
			RIFP_R_CITTA = "";
			RIFP_R_PR = "";
			T_DENO = "";
			T_COFI = "";
			T_IVA = "";
			RAGDES = "";
			D_COFI = "";
			D_IVA = "";
			I_DENO = "";
			I_COFI = "";
			I_IVA = "";
			I_ALBO = "";
			I_DENO2 = "";
			I_COFI2 = "";
			I_IVA2 = "";
			I_ALBO2 = "";
			I_DENO3 = "";
			I_COFI3 = "";
			I_IVA3 = "";
			I_ALBO3 = "";
			I_DENO4 = "";
			I_COFI4 = "";
			I_IVA4 = "";
			I_ALBO4 = "";
			C_DENO = "";
			C_COFI = "";
			C_IVA = "";
			C_ALBO = "";
			P_ISTATPROV= 0;
			P_ISTATCOM= 0;
			RIFP_R_IstatProv= 0;
			RIFP_R_IstatComu= 0;
			RIFISOEST_U= "";
			RIFESTERO_U= "";
			RIFISOEST= "";
			RIFESTERO= "";
			T_ESTERO= "";
			T_ISOEST= "";

		}
	}
}
