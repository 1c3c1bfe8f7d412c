/*
 * Holds one record's values as settable properties. The constructor calls Clear, which sets every
 * member except DITTA to an empty string, zero or DateTime.MinValue, so only DITTA starts null.
 */
using System;


namespace SolteTra
{
	public class RIF_SOGGETTI : IoggettoDB
	{



		public string DITTA { get; set; } 
		public string RIFTIPOSOGG { get; set; } 
		public int RIFSOGGETTO { get; set; } 
		public string RIFDENOMI { get; set; } 
		public string RIFSOGGINDI { get; set; } 
		public string RIFSOGGCAP { get; set; } 
		public string RIFSOGGCITTA { get; set; } 
		public string RIFSOGGPROV { get; set; } 
		public string RIFSOGGCODFIS { get; set; } 
		public string RIFSOGGPIVA { get; set; } 
		public string RIFISCRALBO { get; set; } 
		public string RIFTEL { get; set; } 
		public string cpccchk { get; set; } 
		public int OLDPROD { get; set; } 
		/// <summary>
		/// RIFPROV_ISTAT and RIFCOM_ISTAT are ints, unlike the text fields RIFSOGGPROV and
		/// RIFSOGGCITTA, so any leading zeros in values stored here are not kept.
		/// </summary>
		public int RIFPROV_ISTAT { get; set; } 
		public int RIFCOM_ISTAT { get; set; } 
		public string RIFPRIVATO { get; set; } 
		public int RIFATECO { get; set; } 
		public string RIFORI { get; set; } 
		public int RIFORICOD { get; set; } 
		public int RIFORIRIGA { get; set; } 
		public string RIFESTERO { get; set; } 
		public string RIF_STATO { get; set; } 
		public string MAIL_SOGG { get; set; } 
		public string RIFINUNALBO { get; set; } 
		/// <summary>
		/// RIFIDATALBO and ul_dv are non-nullable, so an unset date reads as DateTime.MinValue
		/// rather than null.
		/// </summary>
		public DateTime RIFIDATALBO { get; set; } 
		public int INTE_FAT { get; set; } 
		public DateTime ul_dv { get; set; } 
		/// <summary>
		/// ut_cv is decimal here but int in RIF_MOVIM, so copying it into RIF_MOVIM needs an
		/// explicit cast that drops any fractional part.
		/// </summary>
		public decimal ut_cv { get; set; } 
		public string RIFISOEST { get; set; } 


		public RIF_SOGGETTI()
		{
			Clear();

		}
		private void Clear()
		{
			RIFTIPOSOGG = "";
			RIFSOGGETTO = 0;
			RIFDENOMI = "";
			RIFSOGGINDI = "";
			RIFSOGGCAP = "";
			RIFSOGGCITTA = "";
			RIFSOGGPROV = "";
			RIFSOGGCODFIS = "";
			RIFSOGGPIVA = "";
			RIFISCRALBO = "";
			RIFTEL = "";
			cpccchk = "";
			OLDPROD = 0;
			RIFPROV_ISTAT = 0;
			RIFCOM_ISTAT = 0;
			RIFPRIVATO = "";
			RIFATECO = 0;
			RIFORI = "";
			RIFORICOD = 0;
			RIFORIRIGA = 0;
			RIFESTERO = "";
			RIF_STATO = "";
			MAIL_SOGG = "";
			RIFINUNALBO = "";
			RIFIDATALBO = DateTime.MinValue;
			INTE_FAT = 0;
			ul_dv = DateTime.MinValue;
			ut_cv = 0;
			RIFISOEST = "";

		}
	}
}
