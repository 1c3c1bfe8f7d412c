/*
 * Plain data classes with no behaviour describe one registration record: operation references, the
 * waste or material with its quantity, producer, carrier, receiver and intermediary with their
 * addresses, form data and the delivery outcome. Callers fill the properties and a serializer
 * writes them out. Default initialisers decide which children exist on a fresh object, and one
 * Json.NET attribute keeps a flag out of the output.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace BrireRa.Classi.Rentri.ModelliAPI
{
    /// <summary>
    /// Only this class carries an XmlType namespace, which XmlSerializer applies to this type;
    /// Json.NET ignores the attribute.
    /// </summary>
    [XmlType(Namespace = "urn:it:rentri:movimenti:1.0")]
    public class Riferimenti
    {
        public string data_ora_registrazione { get; set; }

        /// <summary>
        /// Created up front, so numero_registrazione is never null on a fresh object and its anno
        /// and progressivo can be set directly. numero_registrazione_rettifica and
        /// riferimento_operazione start null instead.
        /// </summary>
        public RiferimentoOperazione numero_registrazione { get; set; } = new RiferimentoOperazione();

        public string causale_operazione { get; set; }
        public RiferimentoOperazione numero_registrazione_rettifica { get; set; }
        public List<RiferimentoOperazione> riferimento_operazione { get; set; }
        public string stoccaggio_istantaneo { get; set; } = null;
    }

    public class RiferimentoOperazione
    {
        public int anno { get; set; }

        public long progressivo { get; set; }

        /// <summary>
        /// Backing field for data. The data accessors only read and write it, so the field and the
        /// property always hold the same value.
        /// </summary>
        private DateTime? v;

        public string identificativo { get; set; } = null;

        public DateTime? data
        {
            get => v;
            set => v = value;
        }
    }

    public class Rifiuto
    {
        public string codice_eer { get; set; }

        public string stato_fisico { get; set; }

        /// <summary>
        /// Starts as a new Quantita, so a fresh Rifiuto already reports valore 0 with unit "kg".
        /// </summary>
        public Quantita quantita { get; set; } = new Quantita();

        public string descrizione_eer { get; set; }

        public string provenienza { get; set; }

        /// <summary>
        /// These lists start null here. The nested ModuloFIR.Rifiuto creates its list empty
        /// instead.
        /// </summary>
        public List<string> caratteristiche_pericolo { get; set; }

        public string destinato_attivita { get; set; }

        public List<string> categorie_aee { get; set; }

        /// <summary>
        /// Nullable, so null (not stated) stays distinct from false.
        /// </summary>
        public bool? veicolo_fuori_uso { get; set; }

        public VeicoloFuoriUsoRegPubblicaSicurezza veicolo_fuori_uso_reg_pubblica_sicurezza { get; set; }
    }

    public class Materiale
    {
        public string materiale { get; set; }

        public string descrizione_materiale { get; set; }

        /// <summary>
        /// Unlike Rifiuto.quantita, this is not initialised, so it starts null until a caller
        /// assigns it.
        /// </summary>
        public Quantita quantita { get; set; }
    }

    public class Quantita
    {
        public double valore { get; set; }

        /// <summary>
        /// Defaults to "kg". A Quantita with only valore set to 250 therefore reads as 250 kg.
        /// </summary>
        public string unita_misura { get; set; } = "kg";
    }

    public class VeicoloFuoriUsoRegPubblicaSicurezza
    {
        public string numero { get; set; }
        public DateTime? data { get; set; }
    }

    public class IntegrazioneFir
    {
        public string numero_fir { get; set; }

        public bool trasporto_transfrontaliero { get; set; }

        public string tipo_trasporto_transfrontaliero { get; set; }

        public string data_inizio_trasporto { get; set; }
    }

    public class Produttore
    {
        /// <summary>
        /// Typed as the abstract IndirizzoBase, so it holds an IndirizzoItaliano or an
        /// IndirizzoEstero. Json.NET writes the properties of the runtime type, including that
        /// subclass's citta.
        /// </summary>
        public IndirizzoBase indirizzo { get; set; }
        public string denominazione { get; set; }
        public string codice_fiscale { get; set; }
        /// <summary>
        /// Kept out of Json.NET output, and defaults to true when a Produttore is created.
        /// </summary>
        [JsonIgnore]
        internal bool Italiano { get; set; } = true;
    }

    public class Trasportatore
    {
        public string denominazione { get; set; }
        public string codice_fiscale { get; set; }
        public string num_iscrizione_albo { get; set; }
        public string nazione_id { get; set; } = null;
    }

    public class Destinatario
    {
        public string denominazione { get; set; }
        public string codice_fiscale { get; set; }
        public string nazione_id { get; set; }
        public string num_autorizzazione { get; set; }
    }

    public class Intermediario
    {
        public string denominazione { get; set; }
        public string codice_fiscale { get; set; }
        public string num_iscrizione_albo { get; set; }
    }

    public class CittaItaliana
    {
        public string comune_id { get; set; }
    }

    public class CittaEstera
    {
        public string nazione_id { get; set; }
        public string nome_citta { get; set; }
    }

    /// <summary>
    /// Cannot be created directly. Its two subclasses add only a citta property, one holding a
    /// comune_id and the other a nazione_id plus a city name.
    /// </summary>
    public abstract class IndirizzoBase
    {
        public string Nome_città { get; set; }
        public string indirizzo { get; set; }
        public string civico { get; set; }
        public string cap { get; set; }
    }

    public class IndirizzoItaliano : IndirizzoBase
    {
        public CittaItaliana citta { get; set; }
    }

    public class IndirizzoEstero : IndirizzoBase
    {
        public CittaEstera citta { get; set; }
    }

    public class EsitoConferimento
    {
        public string data_fine_trasporto { get; set; }

        public double peso_verificato_destino { get; set; }

        public Respingimento respingimento { get; set; }
    }

    public class Respingimento
    {
        public string tipo { get; set; }

        public string causale { get; set; }

        public string causale_altro { get; set; }

        /// <summary>
        /// Created up front, so a fresh Respingimento carries valore 0 in "kg".
        /// </summary>
        public Quantita quantita { get; set; } = new Quantita();
    }
}
