/*
 * Holds one record's values as settable properties. The constructor runs Clear, which empties most
 * strings and zeroes the counters. Clear does not touch DITTA, SMALTIMENTO, RECUPERO, RE_DIGESTVID
 * and RE_DTCREAZIONEVID, so they stay null. RIF_REGSERIE and DT_CHIUSO also stay null, and
 * DT_CREATO and DT_MODIF keep DateTime's default value.
 */
using System;


namespace SolteTra
{
	public class RIFI_REGISTRINUMER : IoggettoDB
	{


		public string DITTA { get; set; } 
		public int? RIF_REGSERIE { get; set; } 
		public string RIF_REGDESC { get; set; } 
		public int RIF_Stmp_Anno { get; set; } 
		public int RIF_Stmp_Pag { get; set; } 
		public int RIF_Stmp_Riga { get; set; } 
		public DateTime? RIF_Stmp_Data { get; set; } 
		public int RIF_PagTot { get; set; } 
		public int RIF_UltPag { get; set; } 
		public string cpccchk { get; set; } 
		public string RIF_TIPO { get; set; } 
		public string MUD_ID { get; set; } 
		public DateTime ul_dv { get; set; } 
		public decimal ut_cv { get; set; } 
		public string ESC_MUD { get; set; } 
		public string RE_IDREG { get; set; } 
		public string RE_UNILOC { get; set; } 
		public string RE_MOD { get; set; } 
		public string RE_CHIUSO { get; set; } 
		public string FLG_CR { get; set; } 
		public string FLG_PR { get; set; } 
		public string FLG_RE { get; set; } 
		public string FLG_SM { get; set; } 
		public string FLG_TR { get; set; } 
		public string FLG_IN { get; set; } 
		public string RE_VIDIMA { get; set; } 
		public string RE_STATO { get; set; } 
		public DateTime DT_CREATO { get; set; } 
		public DateTime? DT_CHIUSO { get; set; } 
		public DateTime DT_MODIF { get; set; } 
		public string SMALTIMENTO { get; set; } 
		public string RECUPERO { get; set; } 
		public string RE_DIGESTVID { get; set; } 
		public string RE_DTCREAZIONEVID { get; set; } 




		private void Clear()
		{
			RIF_REGDESC = "";
			RIF_Stmp_Anno = 0;
			RIF_Stmp_Pag =0;
			RIF_Stmp_Riga = 0;
			RIF_Stmp_Data = null;
			RIF_PagTot = 0;
			RIF_UltPag = 0;
			cpccchk = "";
			RIF_TIPO = "";
			MUD_ID = "";
			// ul_dv takes the clock time at construction, so two instances built at different
			// moments differ here even when nothing else is set. Of the classes shown, this is the
			// only Clear that fills a field from the clock.
			ul_dv =DateTime.Now;
			ut_cv = 0;
			ESC_MUD = "";
			RE_IDREG = "";
			RE_UNILOC = "";
			RE_MOD = "";
			RE_CHIUSO = "";
			FLG_CR = "";
			FLG_PR = "";
			FLG_RE = "";
			FLG_SM = "";
			FLG_TR = "";
			FLG_IN = "";
			RE_VIDIMA = "";
			RE_STATO = "";

		}



		public RIFI_REGISTRINUMER()
		{
			Clear();

		}
	}
}
