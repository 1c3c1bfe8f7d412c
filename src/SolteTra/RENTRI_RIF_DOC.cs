/*
 * Holds one record's values as settable properties. The constructor runs Clear, so a new instance
 * starts with empty strings and zero counters rather than nulls. DITTA is the exception: Clear
 * leaves it null.
 */
using System;


namespace SolteTra
{
	public class RENTRI_RIF_DOC : IoggettoDB
	{

		
		public string DITTA { get; set; } 
		public string id_ciclo { get; set; } 
		public int num_invio { get; set; } 
		public string DigestValue { get; set; } 
		public string DataCreazione { get; set; } 
		public Int64 ProgressivoDa { get; set; } 
		public Int64 ProgressivoA { get; set; } 
		public Int64 NumeroRegistrazioni { get; set; } 
		public int anno { get; set; } 
		public int registro { get; set; } 
		public string cpccchk { get; set; } 
		public string NomeFile { get; set; } 
		public string InConservazione { get; set; } 

		


		public RENTRI_RIF_DOC()
		{
			Clear();

		}


		/// <summary>
		/// anno is not listed here, but as an int it already starts at 0.
		/// </summary>
		private void Clear()
		{

			id_ciclo = "";
			num_invio = 0;
			registro = 0;
			DigestValue = "";
			DataCreazione = "";
			ProgressivoDa = 0;
			ProgressivoA = 0;
			NumeroRegistrazioni = 0;
			cpccchk = "";
			NomeFile = "";
			InConservazione = "";

		}

	}

}
