/*
 * XmlSerializer object model for a register document: a Registro root holding a chain of earlier
 * document references and Registrazioni blocks, each listing movements or movement cancellations.
 * Envelope types use the registri namespace and movement content the movimenti namespace. The
 * serializer resolves polymorphism: Registrazioni.Items picks each element name from the item's
 * runtime type, and XmlInclude on the abstract bases lets concrete subclasses be written. The only
 * logic is in the RegistroRiferimentiPrecedenti constructors, which build the reference chain, and
 * in ReperisciProgressivo.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using RaltaRo.Classi.RentriDB.Unit;
using SolteTra;
using Newtonsoft.Json;

namespace BrireRa.Classi.Rentri.XML;

[XmlRoot(ElementName = "Registro", Namespace = "urn:it:rentri:registri:1.0", IsNullable = false)]
public class RegistroXML
{
    [XmlElement("RiferimentiPrecedenti")] public RegistroRiferimentiPrecedenti RiferimentiPrecedenti { get; set; }

    /// <summary>
    /// Each array entry becomes its own Registrazioni element directly under Registro, with no
    /// wrapper around them.
    /// </summary>
    [XmlElement("Registrazioni")] public Registrazioni[] Registrazioni { get; set; }
}

[XmlType(Namespace = "urn:it:rentri:registri:1.0")]
public class RegistroRiferimentiPrecedenti
{
    /// <summary>
    /// XmlSerializer needs this public parameterless constructor to create the object when reading
    /// XML; RefDoc starts empty.
    /// </summary>
    public RegistroRiferimentiPrecedenti()
    {
        RefDoc = new List<RiferimentoDocumento>();
    }

    /// <summary>
    /// Builds the chain in a fixed order: first the entry from the cycle's digest_vidim and
    /// DataCreazione, then the stored references sorted ascending by num_invio. For stored
    /// num_invio 3, 1, 2 the result is cycle entry, 1, 2, 3. OrderBy is stable, so equal num_invio
    /// keep their input order. An empty list leaves only the first entry, and a null list throws
    /// from OrderBy.
    /// </summary>
    public RegistroRiferimentiPrecedenti(RENTRI_CICLI ciclo,List<RENTRI_RIF_DOC> riferimentiDB)
    {
        RefDoc = new List<RiferimentoDocumento>();
        RiferimentoDocumento refDoc = new RiferimentoDocumento
        {
            DigestValue = ciclo.digest_vidim,
            DataCreazione = ciclo.DataCreazione
        };
        RefDoc.Add(refDoc);

        // The sorted copy replaces only the local parameter, so the caller's list keeps its own
        // order.
        riferimentiDB = riferimentiDB.OrderBy(r => r.num_invio).ToList();
        foreach (var riferimento in riferimentiDB)
        {
            var refDocFromDB = new RiferimentoDocumento
            {
                DigestValue = riferimento.DigestValue,
                DataCreazione = riferimento.DataCreazione
            };
            RefDoc.Add(refDocFromDB);
        }
    }

    /// <summary>
    /// Same chain as the cycle-based constructor, but the first entry comes from RE_DIGESTVID and
    /// RE_DTCREAZIONEVID. Keep both constructors in step if the ordering rule changes.
    /// </summary>
    public RegistroRiferimentiPrecedenti(RIFI_REGISTRINUMER registriNUM, List<RENTRI_RIF_DOC> riferimentiDB)
    {
        RefDoc = new List<RiferimentoDocumento>();
        RiferimentoDocumento refDoc = new RiferimentoDocumento
        {
            DigestValue = registriNUM.RE_DIGESTVID,
            DataCreazione = registriNUM.RE_DTCREAZIONEVID
        };
        RefDoc.Add(refDoc);

        riferimentiDB = riferimentiDB.OrderBy(r => r.num_invio).ToList();
        foreach (var riferimento in riferimentiDB)
        {
            var refDocFromDB = new RiferimentoDocumento
            {
                DigestValue = riferimento.DigestValue,
                DataCreazione = riferimento.DataCreazione
            };
            RefDoc.Add(refDocFromDB);
        }
    }

    /// <summary>
    /// XmlElement on a list writes each entry as a sibling Ref element in list order, with no
    /// wrapper, so the order the constructors build is the order in the XML.
    /// </summary>
    [XmlElement("Ref")] public List<RiferimentoDocumento> RefDoc { get; set; }
}

[XmlType(Namespace = "urn:it:rentri:registri:1.0")]
public class RiferimentoDocumento
{
    [XmlAttribute] public string DigestValue { get; set; }

    [XmlAttribute] public string DataCreazione { get; set; }
}

[XmlType(Namespace = "urn:it:rentri:registri:1.0")]
public class Registrazioni
{
    /// <summary>
    /// Each item is written as Movimento or AnnullamentoMovimento according to its runtime type and
    /// read back into that class. A subclass not listed here cannot be serialized.
    /// </summary>
    [XmlElement("Movimento", typeof(MovimentoXML))]
    [XmlElement("AnnullamentoMovimento", typeof(AnnullamentoMovimentoXML))]
    public OperazioneMovimentoBase[] Items { get; set; } // Usare la classe base

    [XmlAttribute] public short Anno { get; set; }

    /// <summary>
    /// ProgressivoDa, ProgressivoA and NumeroRegistrazioni are not derived from Items here, so
    /// whoever fills Items must set them to match.
    /// </summary>
    [XmlAttribute] public long ProgressivoDa { get; set; }

    [XmlAttribute] public long ProgressivoA { get; set; }

    [XmlAttribute] public int NumeroRegistrazioni { get; set; }

    [XmlAttribute] public string DataCreazione { get; set; }
}


[XmlInclude(typeof(MovimentoXML))]
[XmlInclude(typeof(AnnullamentoMovimentoXML))]
[XmlType(Namespace = "urn:it:rentri:movimenti:1.0")]
public abstract class OperazioneMovimentoBase
{
    // Elemento vuoto... pare che il Responsabile, che è l'Autore, non sia definito nei DB
    public string Autore { get; set; }

    // Bisogna ottenerlo come la DataCreazione... Non esiste in nessun database per ora
    public string IdentificativoTemporale { get; set; }

    /// <summary>
    /// Reads the number from where each subtype keeps it: Riferimenti.NumeroRegistrazione for a
    /// movement, NumeroRegistrazione for a cancellation. A movement whose
    /// NumeroRegistrazione.Progressivo is 42 yields 42. Any other subclass throws
    /// InvalidCastException, and a null Riferimenti or NumeroRegistrazione throws
    /// NullReferenceException.
    /// </summary>
    public long ReperisciProgressivo()
    {
        if (this is MovimentoXML movimento)
            return movimento.Riferimenti.NumeroRegistrazione.Progressivo;
        var annullamento = (AnnullamentoMovimentoXML)this;
        return annullamento.NumeroRegistrazione.Progressivo;
    }
}

[XmlType(Namespace = "urn:it:rentri:movimenti:1.0", TypeName = "Movimento")]
public class MovimentoXML : OperazioneMovimentoBase
{
    public RiferimentiXML Riferimenti { get; set; }

    public RifiutoXML Rifiuto { get; set; }

    // Facoltativo
    [XmlElement(IsNullable = false)] public IntegrazioneFirXML IntegrazioneFir { get; set; }

    public EsitoConferimentoXML Esito { get; set; }

    public ProduttoreXML Produttore { get; set; }

    public TrasportatoreXML Trasportatore { get; set; }

    public DestinatarioXML Destinatario { get; set; }

    /// <summary>
    /// Written as one Intermediario element per entry with no wrapper. It starts as an empty list,
    /// so no element is written by default and adding needs no null check.
    /// </summary>
    [XmlElement("Intermediario")] public List<IntermediarioXML> Intermediari { get; set; } = [];

    public string Annotazioni { get; set; }
}

[XmlType(Namespace = "urn:it:rentri:movimenti:1.0", TypeName = "AnnullamentoMovimento")]
public class AnnullamentoMovimentoXML : OperazioneMovimentoBase
{
    public IdentificativoMovimentoXML NumeroRegistrazione { get; set; }

    public string DataOraRegistrazione { get; set; }

    public IdentificativoMovimentoXML NumeroRegistrazioneAnnullata { get; set; }

    public string Annotazioni { get; set; }
}

[XmlType(Namespace = "urn:it:rentri:movimenti:1.0")]
public class RiferimentiXML
{
    public IdentificativoMovimentoXML NumeroRegistrazione { get; set; }

    public string DataOraRegistrazione { get; set; }

    public IdentificativoMovimentoXML NumeroRegistrazioneRettifica { get; set; }

    public string CausaleOperazione { get; set; }
    
    /// <summary>
    /// With no XmlElement attribute, this list is written inside a RiferimentoOperazione wrapper
    /// with one child per entry, and a null list writes nothing.
    /// </summary>
    public List<IdentificativoMovimentoXML> RiferimentoOperazione { get; set; }
}

[XmlType(Namespace = "urn:it:rentri:movimenti:1.0")]
public class RifiutoXML
{
    public string CodiceEer { get; set; }

    [XmlElement(IsNullable = false)] public string DescrizioneEer { get; set; }

    public string Provenienza { get; set; }

    /// <summary>
    /// A null list drops the CaratteristichePericolo wrapper, while an empty list still writes the
    /// wrapper with no children.
    /// </summary>
    [XmlArray(ElementName = "CaratteristichePericolo", IsNullable = false)]
    [XmlArrayItem(ElementName = "CaratteristicaPericolo")]
    public List<string> CaratteristichePericolo { get; set; }

    public string StatoFisico { get; set; }

    public QuantitaXML Quantita { get; set; }

    public string DestinatoAttivita { get; set; }
}

[XmlType(Namespace = "urn:it:rentri:movimenti:1.0")]
public class IntegrazioneFirXML
{
    [XmlElement(IsNullable = false)] public string NumeroFir { get; set; }

    /// <summary>
    /// A bool is always written, as false when never set, unlike the string members, which are left
    /// out when null.
    /// </summary>
    public bool TrasportoTransfrontaliero { get; set; }

    public string DataInizioTrasporto { get; set; }
}

[XmlType(Namespace = "urn:it:rentri:movimenti:1.0")]
public class EsitoConferimentoXML
{
    public string DataFineTrasporto { get; set; }

    public double PesoVerificatoDestino { get; set; }

    public RespingimentoXML Respingimento { get; set; }
}

[XmlType(Namespace = "urn:it:rentri:movimenti:1.0")]
public class ProduttoreXML
{
    public string Denominazione { get; set; }

    public string CodiceFiscale { get; set; }

    /// <summary>
    /// The property is typed as the abstract base, so the serializer marks the element with
    /// xsi:type IndirizzoItaliano or IndirizzoEstero. That mark is used to rebuild the right
    /// subclass when reading.
    /// </summary>
    public IndirizzoBaseXML Indirizzo { get; set; }
}

[XmlInclude(typeof(IndirizzoItalianoXML))]
[XmlInclude(typeof(IndirizzoEsteroXML))]
[XmlType(Namespace = "urn:it:rentri:movimenti:1.0", TypeName = "IndirizzoBase")]
public abstract class IndirizzoBaseXML
{
    public string Indirizzo { get; set; }

    public string Civico { get; set; }

    public string Cap { get; set; }
}

[XmlType(Namespace = "urn:it:rentri:movimenti:1.0", TypeName = "IndirizzoItaliano")]
public class IndirizzoItalianoXML : IndirizzoBaseXML
{
    public CittaItalianaXML Citta { get; set; }
}

public class CittaItalianaXML
{
    [XmlAttribute] public string ComuneId { get; set; }
}

[XmlType(Namespace = "urn:it:rentri:movimenti:1.0", TypeName = "IndirizzoEstero")]
public class IndirizzoEsteroXML : IndirizzoBaseXML
{
    [XmlElement("Citta")] public CittaEsteraXML Citta { get; set; }
}

public class CittaEsteraXML
{
    public string NazioneId { get; set; }

    public string NomeCitta { get; set; }
}

[XmlType(Namespace = "urn:it:rentri:movimenti:1.0")]
public class TrasportatoreXML
{
    public string Denominazione { get; set; }

    public string CodiceFiscale { get; set; }

    public string NumIscrizioneAlbo { get; set; }
}

[XmlType(Namespace = "urn:it:rentri:movimenti:1.0")]
public class DestinatarioXML
{
    public string Denominazione { get; set; }

    public string CodiceFiscale { get; set; }

    public string NumAutorizzazione { get; set; }
}

[XmlType(Namespace = "urn:it:rentri:movimenti:1.0")]
public class IntermediarioXML
{
    public string Denominazione { get; set; }

    public string CodiceFiscale { get; set; }

    public string NumIscrizioneAlbo { get; set; }
}

[XmlType(Namespace = "urn:it:rentri:movimenti:1.0")]
public class RespingimentoXML
{
    public string Tipo { get; set; }

    public QuantitaXML Quantita { get; set; }

    public string Causale { get; set; }

    public string CausaleAltro { get; set; }
}

public class QuantitaXML
{
    public double Valore { get; set; }

    public string UnitaMisura { get; set; }
}

[XmlType(Namespace = "urn:it:rentri:movimenti:1.0", TypeName = "IdentificativoMovimento")]
public class IdentificativoMovimentoXML
{
    public int Anno { get; set; }

    public long Progressivo { get; set; }
}

public class RiferimentoOperazioneXML
{
    public List<IdentificativoMovimentoXML> IdentificativoMovimento { get; set; }
}
