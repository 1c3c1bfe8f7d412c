/*
 * Turns movement records into XML-serializable operation objects and groups them into a register
 * document. ConvertiMovimentoPerXML maps one Movimento either to a MovimentoXML for a new entry or
 * to an AnnullamentoMovimentoXML for a cancellation. When only mandatory fields are requested, it
 * drops optional blocks according to the causale. Callers collect the results in a list and pass
 * it to a CreaRegistroXML variant. Each variant wraps the list in a single Registrazioni block
 * with a progressive range, a count and a creation timestamp, and three of them also attach
 * RiferimentiPrecedenti. No state is kept between calls.
 */
using BrireRa.Classi.Rentri.ModelliAPI;
using BrireRa.Classi.Rentri.XML;
using RaltaRo.Classi.RentriDB.Unit;
using SolteTra;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Text.Json.Serialization;
using System.Xml.Serialization;

namespace RaltaRo.Classi.Rentri.XML
{
    internal static class XMLManager
    {
        // dichiaro che appartiene alla classe ed è static, quindi puoi richiamarlo senza dover creare una nuova copia di XMLManager

        // Usa questo nei tuoi endpoint API per creare l'oggetto da serializzare in XML per RENTRI
        // sia il model.*.cs che 'dynamic' hanno lo stesso DNA e quindi puo' venire convertito in un
        //'operazioneXML' (usata sotto) che viene serializzata in XML da RENTRI, in pratica: operazioneXML forma l'XML rentri per gli endpoint
        public static OperazioneMovimentoBase ConvertiMovimentoPerXML(Movimento m, int codiceUtente, DateTime identificativoTemporale, string invioSoloObbligatori)
        {
            // Exactly one of the two branches below assigns this. The presence of
            // numero_registrazione_annullata alone picks the branch, so a movement carrying it
            // becomes a cancellation, and its rifiuto, esito and party blocks are never read.
            OperazioneMovimentoBase operazioneXML;

            // se 'numero_registrazione_annullata' e' null allora il movimento e' nuovo
            if (m.numero_registrazione_annullata == null)
            {
                // Any property not assigned below keeps its MovimentoXML default; Intermediari in
                // particular is set only when the party blocks are not hidden.
                var movimentoXML = new MovimentoXML();

                // flag per i campi condizionali
                bool nascondiIntegrazioneFir = false;
                bool nascondiEsito = false;
                bool nascondiProdTraspDest = false;

                // Only the exact, case-sensitive string "S" turns on omission. Any other value,
                // including null or "s", leaves all three flags false, so every non-null block is
                // written. A causale that matches no case below also leaves all flags false.
                if (invioSoloObbligatori == "S")
                {
                    // flag
                    switch (m.riferimenti.causale_operazione)
                    {
                        // valore 'causale_operazione' -> a quale obbligatorieta si riferisce
                        case "DT":
                        // Example: causale "DT" with invioSoloObbligatori "S" hides integrazione
                        // FIR, esito and all parties. Only autore, timestamp, riferimenti, rifiuto
                        // and annotazioni are then filled from m.
                        case "RE":
                        case "NP":
                        case "I":
                            nascondiIntegrazioneFir = true;
                            nascondiEsito = true;
                            nascondiProdTraspDest = true;
                            break;

                        // Causale "M" keeps every block, because all flags stay false.
                        case "M":
                            // tutti presenti
                            break;

                        // Matching is exact: "T*aT" and "T*" are literal case labels, not
                        // patterns.
                        case "aT":
                        case "T*aT":
                            // omette solo prod|trasp|dest
                            nascondiProdTraspDest = true;
                            break;

                        // Example: "TR" sets only nascondiEsito. Integrazione FIR, produttore,
                        // trasportatore, destinatario and intermediari are still copied when
                        // present.
                        case "TR":
                        case "T*":
                            // omette solo esito
                            nascondiEsito = true;
                            break;
                    }
                }

                // Autore e tempo
                movimentoXML.Autore = codiceUtente.ToString();
                // ToUniversalTime followed by the round-trip "O" format gives an ISO 8601 string
                // ending in Z with seven fractional-second digits. A value whose Kind is
                // Unspecified is treated as local time when it is converted.
                movimentoXML.IdentificativoTemporale = identificativoTemporale.ToUniversalTime().ToString("O");

                // Riferimenti
                movimentoXML.Riferimenti = new RiferimentiXML
                {
                    DataOraRegistrazione = m.riferimenti.data_ora_registrazione,
                    CausaleOperazione = m.riferimenti.causale_operazione,
                    NumeroRegistrazione = new IdentificativoMovimentoXML
                    {
                        Anno = m.riferimenti.numero_registrazione.anno,
                        Progressivo = m.riferimenti.numero_registrazione.progressivo
                    },
                    NumeroRegistrazioneRettifica = m.riferimenti.numero_registrazione_rettifica == null ? null : new IdentificativoMovimentoXML
                    {
                        Anno = m.riferimenti.numero_registrazione_rettifica.anno,
                        Progressivo = m.riferimenti.numero_registrazione_rettifica.progressivo
                    }
                };

                // Riferimenti > Riferimenti Operazione (lista minOccurs="0")
                if (m.riferimenti  != null && m.riferimenti.riferimento_operazione != null)
                {
                    // Entries are copied in order as anno/progressivo pairs. The target list is
                    // created on the first entry, so an empty source list leaves
                    // RiferimentoOperazione null rather than empty.
                    foreach (var riferimentoOperazione in m.riferimenti.riferimento_operazione) // riferimenti puo' non essere null ma riferimento_operazione si'
                    {
                        var riferimentoOperazioneXML = new IdentificativoMovimentoXML
                        {
                            Anno = riferimentoOperazione.anno,
                            Progressivo = riferimentoOperazione.progressivo
                        };

                        // <RiferimentiXML> aggiungo elemento a lista
                        if (movimentoXML.Riferimenti.RiferimentoOperazione == null)
                        {
                            movimentoXML.Riferimenti.RiferimentoOperazione = new List<IdentificativoMovimentoXML>();
                        }
                        movimentoXML.Riferimenti.RiferimentoOperazione.Add(riferimentoOperazioneXML);
                    }
                }

                // Rifiuto
                movimentoXML.Rifiuto = new RifiutoXML
                {
                    CodiceEer = m.rifiuto.codice_eer,
                    DescrizioneEer = m.rifiuto?.descrizione_eer,
                    Provenienza = m.rifiuto.provenienza,
                    CaratteristichePericolo = m.rifiuto.caratteristiche_pericolo,
                    StatoFisico = m.rifiuto.stato_fisico,
                    Quantita = new QuantitaXML
                    {
                        UnitaMisura = m.rifiuto.quantita.unita_misura,
                        Valore = m.rifiuto.quantita.valore
                    },
                    DestinatoAttivita = m.rifiuto.destinato_attivita
                };

                // campi condizionabili per invio rentri: ignoriamo se non presenti in a seconda di causale-operazione che lo rende obbligatorio o non
                if (m.integrazione_fir != null && nascondiIntegrazioneFir == false)
                {
                    // IntegrazioneFir is written only when the source block exists and the causale
                    // does not hide it; if either condition fails, it is set to null.
                    movimentoXML.IntegrazioneFir = new IntegrazioneFirXML
                    {
                        NumeroFir = m.integrazione_fir.numero_fir,
                        TrasportoTransfrontaliero = m.integrazione_fir.trasporto_transfrontaliero,
                        DataInizioTrasporto = m.integrazione_fir.data_inizio_trasporto
                    };
                }
                else
                {
                    movimentoXML.IntegrazioneFir = null; // rimuove il campo da XML
                }

                // Esito is built only when it is present and not hidden. Its nested Respingimento
                // is null when the source has none; otherwise its quantita is copied field by
                // field.
                if (m.esito == null || nascondiEsito)
                {
                    movimentoXML.Esito = null;
                }
                else
                {
                    movimentoXML.Esito = new EsitoConferimentoXML
                    {
                        DataFineTrasporto = m.esito.data_fine_trasporto,
                        PesoVerificatoDestino = m.esito.peso_verificato_destino,
                        Respingimento = m.esito.respingimento == null ? null : new RespingimentoXML
                        {
                            Causale = m.esito.respingimento.causale,
                            Tipo = m.esito.respingimento.tipo,
                            Quantita = new QuantitaXML
                            {
                                UnitaMisura = m.esito.respingimento.quantita.unita_misura,
                                Valore = m.esito.respingimento.quantita.valore
                            },
                            CausaleAltro = m.esito.respingimento.causale_altro
                        }
                    };
                }

                // produttore
                if (m.produttore != null && nascondiProdTraspDest != true)
                {
                    // When Italiano is false, the foreign address shape is used and the city data
                    // is read through a cast to IndirizzoEstero. Otherwise the address is cast to
                    // IndirizzoItaliano and only comune_id is taken for the city. Either cast
                    // throws InvalidCastException if the runtime type does not match the flag.
                    movimentoXML.Produttore = new ProduttoreXML
                    {
                        Denominazione = m.produttore.denominazione,
                        CodiceFiscale = m.produttore.codice_fiscale,
                        Indirizzo = m.produttore.Italiano == false
                        ? new IndirizzoEsteroXML
                        {
                            Indirizzo = m.produttore.indirizzo.indirizzo,
                            Civico = m.produttore.indirizzo.civico,
                            Cap = m.produttore.indirizzo.cap,
                            Citta = new CittaEsteraXML
                            {
                                NazioneId = ((IndirizzoEstero)m.produttore.indirizzo).citta.nazione_id,
                                NomeCitta = ((IndirizzoEstero)m.produttore.indirizzo).citta.nome_citta
                            }
                        }
                        :
                        new IndirizzoItalianoXML
                        {
                            Indirizzo = m.produttore.indirizzo.indirizzo,
                            Civico = m.produttore.indirizzo.civico,
                            Cap = m.produttore.indirizzo.cap,
                            Citta = new CittaItalianaXML
                            {
                                ComuneId = ((IndirizzoItaliano)m.produttore.indirizzo).citta.comune_id
                            }
                        }
                    };
                }
                else
                {
                    movimentoXML.Produttore = null;
                }


                // trasportatore
                if (m.trasportatore != null && nascondiProdTraspDest != true)
                {
                    // Trasportatore and, below, destinatario follow the same rule as produttore:
                    // they are built when present and not hidden, and set to null otherwise.
                    movimentoXML.Trasportatore = new TrasportatoreXML
                    {
                        Denominazione = m.trasportatore.denominazione,
                        CodiceFiscale = m.trasportatore.codice_fiscale,
                        NumIscrizioneAlbo = m.trasportatore.num_iscrizione_albo
                    };
                }
                else
                {
                    movimentoXML.Trasportatore = null;
                }

                // destinatario
                if (m.destinatario != null && nascondiProdTraspDest != true)
                {
                    movimentoXML.Destinatario = new DestinatarioXML
                    {
                        Denominazione = m.destinatario.denominazione,
                        CodiceFiscale = m.destinatario.codice_fiscale,
                        NumAutorizzazione = m.destinatario.num_autorizzazione
                    };
                }
                else
                {
                    movimentoXML.Destinatario = null;
                }

                // intermediari
                if (nascondiProdTraspDest != true)
                {
                    // A null intermediari list yields an empty list rather than null, so an empty
                    // collection is written. When parties are hidden, this property is not touched
                    // and keeps its default.
                    movimentoXML.Intermediari = (m.intermediari ?? new List<Intermediario>()).Select(i => new IntermediarioXML
                    {
                        Denominazione = i.denominazione,
                        CodiceFiscale = i.codice_fiscale, 
                        NumIscrizioneAlbo = i.num_iscrizione_albo
                    }).ToList();
                }
                

                // Assegna a operazioneXML
                movimentoXML.Annotazioni = m.annotazioni == null ? "" : m.annotazioni;
                // The result is returned through the base type. Annotazioni above turns null into
                // "", whereas the cancellation branch copies it as is, null included.
                operazioneXML = movimentoXML;
            }
            else
            {
                // Annullamento esistente
                operazioneXML = new AnnullamentoMovimentoXML
                {
                    Autore = codiceUtente.ToString(),
                    IdentificativoTemporale = identificativoTemporale.ToUniversalTime().ToString("O"),
                    NumeroRegistrazione = new IdentificativoMovimentoXML
                    {
                        Anno = m.numero_registrazione.anno,
                        Progressivo = m.numero_registrazione.progressivo
                    },
                    DataOraRegistrazione = m.data_ora_registrazione,
                    NumeroRegistrazioneAnnullata = new IdentificativoMovimentoXML
                    {
                        Anno = m.numero_registrazione_annullata.anno,
                        Progressivo = m.numero_registrazione_annullata.progressivo
                    },
                    Annotazioni = m.annotazioni
                };
            }

            // The cancellation branch above reads only autore, the timestamp,
            // numero_registrazione, data_ora_registrazione, the cancelled number and annotazioni.
            // It takes them from top-level properties of m rather than from m.riferimenti.
            return operazioneXML;
        }



        /// <summary>
        /// Builds a register holding one Registrazioni block over all given operations, stamped
        /// with the current UTC time in round-trip format. Example: operations with progressives 4,
        /// 9 and 6 give ProgressivoDa 4, ProgressivoA 9 and NumeroRegistrazioni 3. The count is the
        /// list size, not the span of the range.
        /// </summary>
        public static RegistroXML CreaRegistroXML(List<OperazioneMovimentoBase> operazioniXML, short anno)
        {
            // Min and Max throw InvalidOperationException on an empty list, so callers must pass
            // at least one operation; a null list throws ArgumentNullException.
            long progressivoDa = operazioniXML.Min(m => m.ReperisciProgressivo());
            long progressivoA = operazioniXML.Max(m => m.ReperisciProgressivo());
            int numRegistrazioni = operazioniXML.Count;

            //dichiaro oggetto-serializzabile-contenitore-movimenti dentro <messaggio>date-to-rentri</messaggio>
            var registroPrincipale = new RegistroXML();

            // definisco dentro l'oggetto 'registri' cosa ci sta dentro
            registroPrincipale.Registrazioni = new Registrazioni[1];
            // Items is a new array built by ToArray, so later additions to or removals from
            // operazioniXML do not change the register.
            registroPrincipale.Registrazioni[0] = new Registrazioni
            {
                Anno = anno,
                ProgressivoDa = progressivoDa,
                ProgressivoA = progressivoA,
                NumeroRegistrazioni = numRegistrazioni,
                DataCreazione = DateTime.UtcNow.ToString("O"),
                Items = operazioniXML.ToArray()
            };

            return registroPrincipale;
        }


        /// <summary>
        /// Computes the header the same way as the two-argument overload, with the same failure on
        /// an empty list. The creation timestamp comes from the caller, and RiferimentiPrecedenti
        /// is built from a RENTRI_CICLI record plus the stored document references.
        /// </summary>
        public static RegistroXML CreaRegistroXML_OLD(List<OperazioneMovimentoBase> operazioniXML, short anno, RENTRI_CICLI ciclo, List<RENTRI_RIF_DOC> riferimentiDB, string dataCreazione)
        {
            long progressivoDa = operazioniXML.Min(m => m.ReperisciProgressivo());
            long progressivoA = operazioniXML.Max(m => m.ReperisciProgressivo());
            int numRegistrazioni = operazioniXML.Count;

            //dichiaro oggetto-serializzabile-contenitore-movimenti dentro <messaggio>date-to-rentri</messaggio>
            var registroPrincipale = new RegistroXML();

            // risolvo problema rentri per identificativotemporale uguali in registrazione annullamento movimenti
            registroPrincipale.RiferimentiPrecedenti = new RegistroRiferimentiPrecedenti(ciclo, riferimentiDB);

            // definisco dentro l'oggetto 'registri' cosa ci sta dentro
            registroPrincipale.Registrazioni = new Registrazioni[1];
            registroPrincipale.Registrazioni[0] = new Registrazioni
            {
                Anno = anno,
                ProgressivoDa = progressivoDa,
                ProgressivoA = progressivoA,
                NumeroRegistrazioni = numRegistrazioni,
                DataCreazione = dataCreazione,
                Items = operazioniXML.ToArray()
            };

            return registroPrincipale;
        }


        /// <summary>
        /// Differs from CreaRegistroXML_OLD only in building RiferimentiPrecedenti from a
        /// RIFI_REGISTRINUMER instead of a RENTRI_CICLI. The header values, the dataCreazione
        /// string and the copied Items array are produced the same way.
        /// </summary>
        public static RegistroXML CreaRegistroXML(List<OperazioneMovimentoBase> operazioniXML, short anno, RIFI_REGISTRINUMER registriNUM, List<RENTRI_RIF_DOC> riferimentiDB, string dataCreazione)
        {
            long progressivoDa = operazioniXML.Min(m => m.ReperisciProgressivo());
            long progressivoA = operazioniXML.Max(m => m.ReperisciProgressivo());
            int numRegistrazioni = operazioniXML.Count;

            //dichiaro oggetto-serializzabile-contenitore-movimenti dentro <messaggio>date-to-rentri</messaggio>
            var registroPrincipale = new RegistroXML();

            // risolvo problema rentri per identificativotemporale uguali in registrazione annullamento movimenti
            registroPrincipale.RiferimentiPrecedenti = new RegistroRiferimentiPrecedenti(registriNUM, riferimentiDB);

            // definisco dentro l'oggetto 'registri' cosa ci sta dentro
            registroPrincipale.Registrazioni = new Registrazioni[1];
            registroPrincipale.Registrazioni[0] = new Registrazioni
            {
                Anno = anno,
                ProgressivoDa = progressivoDa,
                ProgressivoA = progressivoA,
                NumeroRegistrazioni = numRegistrazioni,
                DataCreazione = dataCreazione,
                Items = operazioniXML.ToArray()
            };

            return registroPrincipale;
        }


        /// <summary>
        /// Unlike the other builders, this computes no header: anno, both progressives and the
        /// count are fixed at 0, and DataCreazione is left unset. It never calls
        /// ReperisciProgressivo, so an empty movement list does not throw here.
        /// </summary>
        public static RegistroXML CreaRegistroXML_New(List<OperazioneMovimentoBase> movimentiXML, List<RiferimentoDocumento> riferimentiXML)
        {
            RegistroXML registroPrincipale = new RegistroXML();

            registroPrincipale.Registrazioni = new Registrazioni[1];
            registroPrincipale.Registrazioni[0] = new Registrazioni
            {
                Anno = 0,
                ProgressivoDa = 0,
                ProgressivoA = 0,
                NumeroRegistrazioni = 0,
                Items = movimentiXML.ToArray()
            };

            // RefDoc receives a new list copied from riferimentiXML, so changing the caller's list
            // afterwards does not affect the register.
            registroPrincipale.RiferimentiPrecedenti = new RegistroRiferimentiPrecedenti
            {
                RefDoc = riferimentiXML.ToList()
            };

            return registroPrincipale;
        }

    }
}
