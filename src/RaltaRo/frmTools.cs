/*
 * A Windows Forms test bench for the BrireRa library, with one Click handler per button. Each
 * handler reads the Ditta and ODBC boxes plus its own inputs, creates a RegistroCaricoScarico,
 * XFIR or CA_Rentri object, initializes it and calls one method that returns a string. The result
 * goes either to a MessageBox or to a new frmResult window through its res field. Request-building
 * handlers serialize an object to JSON, encode it as UTF-8 and pass it as Base64. The PDF and
 * Download handlers unpack an "OK|" result and write the decoded file to the temp folder.
 */
using Newtonsoft.Json;
using System;
using System.IO;
using System.Linq.Expressions;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace RaltaRo
{
    public partial class frmTools : Form
    {
        #region " Istruzioni "

            /// <summary>
            /// Every handler creates a new BrireRa object and initializes it from the Ditta
            /// and ODBC boxes. Changing either box takes effect on the next click, and nothing is
            /// kept between clicks.
            /// </summary>
            public frmTools()
            {
                // InitializeComponent, in the designer part, creates every control and hooks each
                // button's Click to the handlers below, so it must run before any handler can read
                // a text box.
                InitializeComponent();
            }

        #endregion

        #region " Eventi "

            /// <summary>
            /// Builds the final register PDF for a numeric range of movements.
            /// </summary>
            private void btnDefinitivo_Click(object sender, EventArgs e)
            {
                BrireRa.RegistroCaricoScarico rentri = new BrireRa.RegistroCaricoScarico();
                rentri.InizializzaDLL(this.txtDitta.Text, this.txtODBC.Text);
                // All four inputs go through Convert.ToInt32, so an empty or non-numeric Anno,
                // Serie, Mov. DA or Mov. A throws FormatException before the library is called;
                // nothing here catches it. For example, Mov. DA "10" and Mov. A "20" pass 10 and
                // 20 as the last two arguments.
                string risultato  = rentri.GeneraRegistroPDF(Convert.ToInt32(txtAnno.Text), Convert.ToInt32(txtSerie.Text), Convert.ToInt32(txtMovDA.Text), Convert.ToInt32(txtMovA.Text));
                MessageBox.Show(risultato, "Registro C/S", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }

            private void btnProva_Click(object sender, EventArgs e)
            {
                BrireRa.RegistroCaricoScarico rentri = new BrireRa.RegistroCaricoScarico();
                rentri.InizializzaDLL(this.txtDitta.Text, this.txtODBC.Text);
                // The trial register selects by movement date instead of number. The literal
                // "RIFDATAMOV" goes with the two date boxes, which are passed as raw text without
                // parsing. Only Anno and Serie are converted, so only they can throw
                // FormatException here.
                string risultato = rentri.GeneraRegistroPDFDiProva(Convert.ToInt32(txtAnno.Text), Convert.ToInt32(txtSerie.Text), "RIFDATAMOV", txtDataMovDA.Text, txtDataMovA.Text);
                MessageBox.Show(risultato, "Registro C/S prova", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }

            /// <summary>
            /// Only this handler guards initialization and the call with try/catch and shows
            /// ex.Message in an error box. The object is constructed before the try, so an
            /// exception from its constructor is not caught.
            /// </summary>
            private void btnRecuperaMovimentoRentri_Click(object sender, EventArgs e)
            {
                string risultato = "";
                BrireRa.RegistroCaricoScarico rentri = new BrireRa.RegistroCaricoScarico();

                try
                {
                    rentri.InizializzaDLL(this.txtDitta.Text, this.txtODBC.Text);
                    risultato = rentri.VariazioniMovimento(this.txtIdentificativoRegistro.Text, this.txtIdentificativoMovimento.Text);
                    // frmResult gets the text through its res field before Show. Show is
                    // non-modal, so each click opens another independent result window.
                    frmResult frm = new frmResult();
                    frm.res = risultato;
                    frm.Show();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, "Errore", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }

            private void btnAcquisisci_Click(object sender, EventArgs e)
            {
                BrireRa.XFIR xfir = new BrireRa.XFIR();
                // Some handlers initialize through xfir.rentri and others through xfir itself.
                xfir.rentri.InizializzaDLL(this.txtDitta.Text, this.txtODBC.Text);
                // Acquisisci and Rilascia both act on the Numero FIR box and report through a
                // MessageBox rather than a frmResult window.
                string risultato = xfir.AcquisisciVisibilita(this.txtNumeroFIR.Text);
                MessageBox.Show(risultato, "XFIR", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }

            private void btnRilascia_Click(object sender, EventArgs e)
            {
                BrireRa.XFIR xfir = new BrireRa.XFIR();
                xfir.rentri.InizializzaDLL(this.txtDitta.Text, this.txtODBC.Text);
                string risultato = xfir.RilasciaVisibilita(this.txtNumeroFIR.Text);
                MessageBox.Show(risultato, "XFIR", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }

            private void btnEsito_Click(object sender, EventArgs e)
            {
                BrireRa.XFIR xfir = new BrireRa.XFIR();
                xfir.rentri.InizializzaDLL(this.txtDitta.Text, this.txtODBC.Text);
                // The transaction outcome is looked up from the Transazione box alone; the second
                // argument is always an empty string.
                string risultato = xfir.EsitoTransazione(this.txtTransazione.Text, "");
                frmResult frm = new frmResult();
                frm.res = risultato;
                frm.Show();
            }

            private void btnStato_Click(object sender, EventArgs e)
            {
                BrireRa.XFIR xfir = new BrireRa.XFIR();
                xfir.rentri.InizializzaDLL(this.txtDitta.Text, this.txtODBC.Text);
                // Stato, Dettaglio, PDF, Annulla and Download all take the formulary from the
                // Numero FIR box, so that box must hold the identifier before any of them is
                // clicked.
                string risultato = xfir.VerificaStato(this.txtNumeroFIR.Text);
                frmResult frm = new frmResult();
                frm.res = risultato;
                frm.Show();
            }

            private void btnDettaglio_Click(object sender, EventArgs e)
            {
                BrireRa.XFIR xfir = new BrireRa.XFIR();
                xfir.rentri.InizializzaDLL(this.txtDitta.Text, this.txtODBC.Text);
                string risultato = xfir.Dettaglio(this.txtNumeroFIR.Text);
                frmResult frm = new frmResult();
                frm.res = risultato;
                frm.Show();
            }

            private void btnCodifiche_Click(object sender, EventArgs e)
            {
                BrireRa.XFIR xfir = new BrireRa.XFIR();
                // Unlike Acquisisci or Esito, this handler calls InizializzaDLL on the XFIR object
                // itself; the Codifica box text is passed unchanged.
                xfir.InizializzaDLL(this.txtDitta.Text, this.txtODBC.Text);
                string risultato = xfir.Codifiche(this.txtCodifica.Text);
                frmResult frm = new frmResult();
                frm.res = risultato;
                frm.Show();
            }

            private void btnElenco_Click(object sender, EventArgs e)
            {
                BrireRa.XFIR xfir = new BrireRa.XFIR();
                // The list request carries the Blocco box as codice_blocco and the company PIVA as
                // identificativo_soggetto.
                BrireRa.Classi.Rentri.ModelliAPI.XFIR.ElencoFormulariRequest elenco = new BrireRa.Classi.Rentri.ModelliAPI.XFIR.ElencoFormulariRequest();
                string strDaCodificare = "";
                xfir.InizializzaDLL(this.txtDitta.Text, this.txtODBC.Text);
                elenco.codice_blocco = this.txtBlocco.Text;
                // PIVA is read from xfir.rentri.Ditta only after InizializzaDLL has run on the
                // previous lines, so moving this assignment above the initialization would read
                // Ditta before it is set up.
                elenco.identificativo_soggetto = xfir.rentri.Ditta.PIVA;
                // The request travels as Base64 of its UTF-8 JSON. For example, a JSON text of
                // "{}" becomes the bytes 0x7B 0x7D and then the string "e30=".
                strDaCodificare = JsonConvert.SerializeObject(elenco);
                byte[] bytesDaCodificare = Encoding.UTF8.GetBytes(strDaCodificare);
                strDaCodificare = Convert.ToBase64String(bytesDaCodificare);
                string risultato = xfir.ElencoFormulari(strDaCodificare);
                frmResult frm = new frmResult();
                frm.res = risultato;
                frm.Show();
            }

            private void btnStampaPDF_Click(object sender, EventArgs e)
            {
                BrireRa.XFIR xfir = new BrireRa.XFIR();
                xfir.InizializzaDLL(this.txtDitta.Text, this.txtODBC.Text);
                string risultato = xfir.StampaPDF(this.txtNumeroFIR.Text);
                // StartsWith("OK") also matches a bare "OK". Replace removes every "OK|" in the
                // string, not only the leading one. The rest is parsed as StampaXFIRResponse JSON.
                // Any other result is shown unchanged.
                if (risultato.StartsWith("OK"))
                {
                    risultato = risultato.Replace("OK|", "");
                    BrireRa.Classi.Rentri.ModelliAPI.XFIR.StampaXFIRResponse xfirstampaPDF = Newtonsoft.Json.JsonConvert.DeserializeObject<BrireRa.Classi.Rentri.ModelliAPI.XFIR.StampaXFIRResponse>(risultato);
                    // content holds the file as Base64. FromBase64String throws FormatException if
                    // it is not valid Base64, and JsonConvert throws if the remaining text is not
                    // valid JSON.
                    byte[] bytesPDF = Convert.FromBase64String(xfirstampaPDF.content);
                    // GetTempPath returns a path ending in a separator, so plain concatenation
                    // with nome_file names a file directly in the temp folder. WriteAllBytes
                    // replaces any file with that name. On success the window shows the JSON text,
                    // including the Base64 content.
                    System.IO.File.WriteAllBytes(System.IO.Path.GetTempPath() + xfirstampaPDF.nome_file, bytesPDF);
                }

                frmResult frm = new frmResult();
                frm.res = risultato;
                frm.Show();
            }

            private void btnAnnulla_Click(object sender, EventArgs e)
            {
                BrireRa.XFIR xfir = new BrireRa.XFIR();
                xfir.InizializzaDLL(this.txtDitta.Text, this.txtODBC.Text);
                string risultato = xfir.AnnullaXFIR(this.txtNumeroFIR.Text);
                frmResult frm = new frmResult();
                frm.res = risultato;
                frm.Show();
            }

            private void btnDownloadXFIR_Click(object sender, EventArgs e)
            {
                BrireRa.XFIR xfir = new BrireRa.XFIR();
                xfir.InizializzaDLL(this.txtDitta.Text, this.txtODBC.Text);
                string risultato = xfir.DownloadXFIR(this.txtNumeroFIR.Text);
                if (risultato.StartsWith("OK"))
                {
                    // Download unpacks the same response shape as the PDF handler. The result
                    // window then shows the decoded bytes read as UTF-8 text instead of the JSON
                    // envelope.
                    risultato = risultato.Replace("OK|", "");
                    BrireRa.Classi.Rentri.ModelliAPI.XFIR.StampaXFIRResponse xfirstampaPDF = Newtonsoft.Json.JsonConvert.DeserializeObject<BrireRa.Classi.Rentri.ModelliAPI.XFIR.StampaXFIRResponse>(risultato);
                    byte[] bytesPDF = Convert.FromBase64String(xfirstampaPDF.content);
                    risultato = Encoding.UTF8.GetString(bytesPDF);
                    System.IO.File.WriteAllBytes(System.IO.Path.GetTempPath() + xfirstampaPDF.nome_file, bytesPDF);
                }

                frmResult frm = new frmResult();
                frm.res = risultato;
                frm.Show();
            }

            private void btnInformazioni_Click(object sender, EventArgs e)
            {
                // The CA_Rentri handlers share the Credenziali ID box as the credential to query.
                BrireRa.CA_Rentri credenziali = new BrireRa.CA_Rentri();
                credenziali.InizializzaDLL(this.txtDitta.Text, this.txtODBC.Text);
                string risultato = credenziali.InformazioniCredenziali(this.txtCredenzialiID.Text);
                frmResult frm = new frmResult();
                frm.res = risultato;
                frm.Show();
            }

            private void btnFirma_Click(object sender, EventArgs e)
            {
                BrireRa.XFIR xfir = new BrireRa.XFIR();
                xfir.InizializzaDLL(this.txtDitta.Text, this.txtODBC.Text);
                // Signing pairs the Numero FIR box with the credential ID. The role argument is
                // always the fixed string "trasportatore".
                string risultato = xfir.FirmaXFIR(this.txtNumeroFIR.Text, this.txtCredenzialiID.Text, "trasportatore");
                frmResult frm = new frmResult();
                frm.res = risultato;
                frm.Show();
            }

            private void btnLog_Click(object sender, EventArgs e)
            {
                BrireRa.CA_Rentri credenziali = new BrireRa.CA_Rentri();
                // Like the XFIR handlers that use xfir.rentri, this one initializes through the
                // inner rentri member rather than the CA_Rentri object. It passes both the
                // credential ID and the FIR number.
                credenziali.rentri.InizializzaDLL(this.txtDitta.Text, this.txtODBC.Text);
                string risultato = credenziali.LogFirmaRemota(this.txtCredenzialiID.Text, this.txtNumeroFIR.Text);
                frmResult frm = new frmResult();
                frm.res = risultato;
                frm.Show();
            }

            private void btnDettaglioCredenziali_Click(object sender, EventArgs e)
            {
                BrireRa.CA_Rentri credenziali = new BrireRa.CA_Rentri();
                credenziali.InizializzaDLL(this.txtDitta.Text, this.txtODBC.Text);
                string risultato = credenziali.DettaglioCredenziali(this.txtCredenzialiID.Text);
                frmResult frm = new frmResult();
                frm.res = risultato;
                frm.Show();
            }

            private void btnDettaglioDispositivo_Click(object sender, EventArgs e)
            {
                BrireRa.CA_Rentri credenziali = new BrireRa.CA_Rentri();
                credenziali.InizializzaDLL(this.txtDitta.Text, this.txtODBC.Text);
                // The device list is requested for a fixed literal subject identifier written in
                // the code, not for any form input.
                string risultato = credenziali.ElencoDispositivi("01234567890");

                frmResult frm = new frmResult();
                frm.res = risultato;
                frm.Show();
            }

            private void btnBoarding_Click(object sender, EventArgs e)
            {
                // The boarding query uses a token and PIN that are literals in the code; nothing
                // on the form changes them.
                string qrcodeToken = "00000000-0000-0000-0000-000000000000";
                string pin = "000000";
                BrireRa.CA_Rentri credenziali = new BrireRa.CA_Rentri();
                credenziali.InizializzaDLL(this.txtDitta.Text, this.txtODBC.Text);
                string risultato = credenziali.InformazioniBoarding(qrcodeToken, pin);

                frmResult frm = new frmResult();
                frm.res = risultato;
                frm.Show();
            }

            private void btnCredenziali_Click(object sender, EventArgs e)
            {
                BrireRa.CA_Rentri credenziali = new BrireRa.CA_Rentri();
                string strDaCodificare = "";
                credenziali.InizializzaDLL(this.txtDitta.Text, this.txtODBC.Text);
                // Every field of the create-credential request is a literal set in code, and no
                // text box feeds it. device_info, its notification_callback_parameters and
                // app_info are written through without being constructed here. They must therefore
                // already be non-null after the request's constructor, or these assignments throw
                // NullReferenceException.
                Classi.Rentri.ModelliAPI.XFIR.CARentriCreaCredenzialiRequest creacredenziali= new Classi.Rentri.ModelliAPI.XFIR.CARentriCreaCredenzialiRequest();
                creacredenziali.identificativo_soggetto = "01234567890"; // Metto il CF della ditta ;
                creacredenziali.num_iscr_sito = "OP0000XXX000000-XX0000"; // Dato obbligarorio quando il soggetto è un Operatore del Trasporto
                creacredenziali.utente_nome_cognome = "Mario Rossi"; // Nome e cognome obbligatori quando il soggetto è un Persona Fisica oppure un Produttore Non Iscritto al SISTRI o Operatore del Trasporto
                creacredenziali.utente_identificativo_altro = "Mario Rossi";
                creacredenziali.user_name = "XXXXXX00X00X000X"; // Il dato è come utenzarentri.user
                //Definizione Dispositivo
                creacredenziali.device_info.identifier = "0000000000000000"; // Mettere il dato ANDROID_ID
                creacredenziali.device_info.model = "SM-G525F"; // ANDROID_MODEL
                creacredenziali.device_info.manufacturer = "samsung"; // ANDROID_MANUFACTURER
                creacredenziali.device_info.name = "Galaxy XCover 5"; // ANDROID_NAME
                creacredenziali.device_info.os_version = "14"; // ANDROID_VERSION_RELEASE
                creacredenziali.device_info.form_factor = "Phone";
                creacredenziali.device_info.type = "Physical";
                creacredenziali.device_info.platform = "Android";
                creacredenziali.device_info.notification_callback_uri = "https://demooperatori.rentri.gov.it/api-mobile/notification";                
                creacredenziali.device_info.notification_callback_parameters.notification_platform = "FcmV1";
                creacredenziali.device_info.notification_callback_parameters.push_channel = "<PUSH_CHANNEL_TOKEN>";
                // Definizione App
                creacredenziali.app_info.name = "RENTRI FIR Digitale Demo";
                creacredenziali.app_info.package_name = "it.rentri.appmobile.firdigitale.demo";
                creacredenziali.app_info.version = "1.4.0"; 
                creacredenziali.app_info.build = "69";
                creacredenziali.boarding_token = ""; //è il dato in chiaro


                // Serialization must follow the last assignment, since fields set after this line
                // would not reach the JSON. boarding_token is serialized as an empty string.
                strDaCodificare = Newtonsoft.Json.JsonConvert.SerializeObject(creacredenziali);

                // The same UTF-8 then Base64 step as in the list request, applied to the whole
                // credential JSON.
                byte[] bytesDaCodificare = Encoding.UTF8.GetBytes(strDaCodificare);
                strDaCodificare = Convert.ToBase64String(bytesDaCodificare);


                string risultato = credenziali.CreaCredenziali(strDaCodificare);
                frmResult frm = new frmResult();
                frm.res = risultato;
                frm.Show();
            }

            private void btnTrasmOp_Click(object sender, EventArgs e)
            {
                BrireRa.XFIR xfir = new BrireRa.XFIR();
                string contenuto = "";
                // The file at a fixed path is read whole before initialization. A missing file or
                // folder throws an IO exception that nothing here catches, and the using block
                // closes the reader before the data is encoded.
                using (StreamReader reader = new StreamReader(@"C:\Temp\Rentri\PDF\_7E31170EW.json"))
                {
                    contenuto = reader.ReadToEnd();
                }

                byte[] bytesDaCodificare = Encoding.UTF8.GetBytes(contenuto);
                // The file text is Base64-encoded as it stands, without being parsed or
                // re-serialized. The site number, "*" and "O" arguments are literals.
                contenuto = Convert.ToBase64String(bytesDaCodificare);
                xfir.InizializzaDLL(this.txtDitta.Text, this.txtODBC.Text);
                string risultato = xfir.TrasmissioneDatiXFIR("OP0000XXX000000-XX0000", contenuto, "*", "O");
                frmResult frm = new frmResult();
                frm.res = risultato;
                frm.Show();

            }

            private void btnNote_Click(object sender, EventArgs e)
            {
                BrireRa.XFIR xfir = new BrireRa.XFIR();
                string contenuto = "";
                // The note is attached to the Numero FIR formulary, and the subject is the company
                // PIVA, read after initialization through xfir.rentri.
                xfir.rentri.InizializzaDLL(this.txtDitta.Text, this.txtODBC.Text);
                BrireRa.Classi.Rentri.ModelliAPI.XFIR.AnnotazioneRequest annotazione = new BrireRa.Classi.Rentri.ModelliAPI.XFIR.AnnotazioneRequest();
                // Interaction.InputBox returns an empty string when the user cancels. In that case
                // an empty annotation is still serialized and sent.
                annotazione.annotazione = Microsoft.VisualBasic.Interaction.InputBox("Note", "Inserimento dati");
                annotazione.identificativo_soggetto = xfir.rentri.Ditta.PIVA;
                // The annotation follows the same JSON, UTF-8 and Base64 chain as the other
                // requests before it is passed alongside the FIR number.
                contenuto = Newtonsoft.Json.JsonConvert.SerializeObject(annotazione);
                byte[] bytesDaCodificare = Encoding.UTF8.GetBytes(contenuto);
                contenuto = Convert.ToBase64String(bytesDaCodificare);

                string risultato = xfir.AggiungiAnnotazione(this.txtNumeroFIR.Text, contenuto);
                frmResult frm = new frmResult();
                frm.res = risultato;
                frm.Show();
            }

        #endregion

    }
}
