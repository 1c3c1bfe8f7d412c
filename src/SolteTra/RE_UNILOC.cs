/*
 * Holds one record's values as settable properties, several of them nullable dates and numbers.
 * The constructor calls Clear, so strings start empty and most nullable fields start null. DITTA
 * is not assigned and stays null.
 */
using System;


namespace SolteTra
{
	public class RE_UNILOC : IoggettoDB
	{


		public string DITTA { get; set; }  
		public string N_ISCRI { get; set; }  
		public string NOME { get; set; }  
		public string LEGALE { get; set; }  
		public string INDIR { get; set; }  
		public string N_CIV { get; set; }  
		public string ID_COMU { get; set; }  
		public string ID_PROV { get; set; }  
		public DateTime? DT_ISCR { get; set; }  
		public DateTime? DT_CANC { get; set; }  
		public string CCIARI { get; set; }  
		public int? PROG_RI { get; set; }  
		public string CU_AOO { get; set; }  
		public string CUU { get; set; }  
		public string FLG_CR { get; set; }  
		public string FLG_PR { get; set; }  
		public string FLG_RE { get; set; }  
		public string FLG_SM { get; set; }  
		public string FLG_TR { get; set; }  
		public string FLG_IN { get; set; }  
		public string cpccchk { get; set; }  
		public decimal? ut_cv { get; set; }  
		public DateTime? ul_dv { get; set; }  



		/// <summary>
		/// ut_cv is set to 0 rather than null, unlike the other nullable members here, so a fresh
		/// instance reports it as having a value.
		/// </summary>
		private void Clear()
		{

			N_ISCRI = "";
			NOME = "";
			LEGALE = "";
			INDIR = "";
			N_CIV = "";
			ID_COMU = "";
			ID_PROV = "";
			DT_ISCR = null;
			DT_CANC = null;
			CCIARI = "";
			PROG_RI = null;
			CU_AOO = "";
			CUU = "";
			FLG_CR = "";
			FLG_PR = "";
			FLG_RE = "";
			FLG_SM = "";
			FLG_TR = "";
			FLG_IN = "";
			cpccchk = "";
			ut_cv = 0;
			ul_dv = null;

		}



		public RE_UNILOC()
		{
			Clear();

		}

		/// <summary>
		/// Explicit values pin Logica to 0 and Fisica to 1, so the integer each converts to does
		/// not depend on member order.
		/// </summary>
		public enum eTipoEliminazione
		{
			Logica = 0,
			Fisica = 1
		}
	}
}
