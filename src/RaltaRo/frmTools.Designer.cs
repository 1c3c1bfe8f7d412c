namespace RaltaRo
{
    partial class frmTools
    {
        /// <summary>
        /// Variabile di progettazione necessaria.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Pulire le risorse in uso.
        /// </summary>
        /// <param name="disposing">ha valore true se le risorse gestite devono essere eliminate, false in caso contrario.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Codice generato da Progettazione Windows Form

        /// <summary>
        /// Metodo necessario per il supporto della finestra di progettazione. Non modificare
        /// il contenuto del metodo con l'editor di codice.
        /// </summary>
        private void InitializeComponent()
        {
            this.txtIdentificativoRegistro = new System.Windows.Forms.TextBox();
            this.txtIdentificativoMovimento = new System.Windows.Forms.TextBox();
            this.lblIdentificativoRegistro = new System.Windows.Forms.Label();
            this.btnRecuperaMovimentoRentri = new System.Windows.Forms.Button();
            this.lblIdentificativoMovimento = new System.Windows.Forms.Label();
            this.grpVariazioniMovimento = new System.Windows.Forms.GroupBox();
            this.grpConnessione = new System.Windows.Forms.GroupBox();
            this.txtDitta = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.txtODBC = new System.Windows.Forms.TextBox();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.label8 = new System.Windows.Forms.Label();
            this.txtDataMovA = new System.Windows.Forms.TextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.txtDataMovDA = new System.Windows.Forms.TextBox();
            this.btnProva = new System.Windows.Forms.Button();
            this.label7 = new System.Windows.Forms.Label();
            this.txtMovA = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.txtMovDA = new System.Windows.Forms.TextBox();
            this.txtAnno = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.btnDefinitivo = new System.Windows.Forms.Button();
            this.txtSerie = new System.Windows.Forms.TextBox();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.btnNote = new System.Windows.Forms.Button();
            this.btnTrasmOp = new System.Windows.Forms.Button();
            this.groupBox5 = new System.Windows.Forms.GroupBox();
            this.btnCredenziali = new System.Windows.Forms.Button();
            this.btnBoarding = new System.Windows.Forms.Button();
            this.btnDettaglioDispositivo = new System.Windows.Forms.Button();
            this.btnDettaglioCredenziali = new System.Windows.Forms.Button();
            this.btnLog = new System.Windows.Forms.Button();
            this.btnFirma = new System.Windows.Forms.Button();
            this.txtCredenzialiID = new System.Windows.Forms.TextBox();
            this.label16 = new System.Windows.Forms.Label();
            this.btnInformazioniCredenziali = new System.Windows.Forms.Button();
            this.btnDownloadXFIR = new System.Windows.Forms.Button();
            this.btnAnnulla = new System.Windows.Forms.Button();
            this.btnStampaPDF = new System.Windows.Forms.Button();
            this.btnElenco = new System.Windows.Forms.Button();
            this.txtCodifica = new System.Windows.Forms.TextBox();
            this.btnCodifiche = new System.Windows.Forms.Button();
            this.lblCodifica = new System.Windows.Forms.Label();
            this.btnDettaglio = new System.Windows.Forms.Button();
            this.btnStato = new System.Windows.Forms.Button();
            this.txtTransazione = new System.Windows.Forms.TextBox();
            this.btnEsito = new System.Windows.Forms.Button();
            this.lblTransazione = new System.Windows.Forms.Label();
            this.rbTrasportatore = new System.Windows.Forms.RadioButton();
            this.rbProduttore = new System.Windows.Forms.RadioButton();
            this.btnRilascia = new System.Windows.Forms.Button();
            this.btnAcquisisci = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.txtNumeroFIR = new System.Windows.Forms.TextBox();
            this.txtBlocco = new System.Windows.Forms.TextBox();
            this.lblBlocco = new System.Windows.Forms.Label();
            this.grpVariazioniMovimento.SuspendLayout();
            this.grpConnessione.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupBox5.SuspendLayout();
            this.SuspendLayout();
            // 
            // txtIdentificativoRegistro
            // 
            this.txtIdentificativoRegistro.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Bold);
            this.txtIdentificativoRegistro.Location = new System.Drawing.Point(16, 46);
            this.txtIdentificativoRegistro.Name = "txtIdentificativoRegistro";
            this.txtIdentificativoRegistro.Size = new System.Drawing.Size(122, 23);
            this.txtIdentificativoRegistro.TabIndex = 0;
            // 
            // txtIdentificativoMovimento
            // 
            this.txtIdentificativoMovimento.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Bold);
            this.txtIdentificativoMovimento.Location = new System.Drawing.Point(144, 46);
            this.txtIdentificativoMovimento.Name = "txtIdentificativoMovimento";
            this.txtIdentificativoMovimento.Size = new System.Drawing.Size(189, 23);
            this.txtIdentificativoMovimento.TabIndex = 1;
            // 
            // lblIdentificativoRegistro
            // 
            this.lblIdentificativoRegistro.AutoSize = true;
            this.lblIdentificativoRegistro.Location = new System.Drawing.Point(16, 28);
            this.lblIdentificativoRegistro.Name = "lblIdentificativoRegistro";
            this.lblIdentificativoRegistro.Size = new System.Drawing.Size(119, 15);
            this.lblIdentificativoRegistro.TabIndex = 2;
            this.lblIdentificativoRegistro.Text = "Identificativo registro";
            // 
            // btnRecuperaMovimentoRentri
            // 
            this.btnRecuperaMovimentoRentri.Location = new System.Drawing.Point(339, 45);
            this.btnRecuperaMovimentoRentri.Name = "btnRecuperaMovimentoRentri";
            this.btnRecuperaMovimentoRentri.Size = new System.Drawing.Size(75, 24);
            this.btnRecuperaMovimentoRentri.TabIndex = 3;
            this.btnRecuperaMovimentoRentri.Text = "Recupera";
            this.btnRecuperaMovimentoRentri.UseVisualStyleBackColor = true;
            this.btnRecuperaMovimentoRentri.Click += new System.EventHandler(this.btnRecuperaMovimentoRentri_Click);
            // 
            // lblIdentificativoMovimento
            // 
            this.lblIdentificativoMovimento.AutoSize = true;
            this.lblIdentificativoMovimento.Location = new System.Drawing.Point(144, 28);
            this.lblIdentificativoMovimento.Name = "lblIdentificativoMovimento";
            this.lblIdentificativoMovimento.Size = new System.Drawing.Size(141, 15);
            this.lblIdentificativoMovimento.TabIndex = 4;
            this.lblIdentificativoMovimento.Text = "Identificativo movimento";
            // 
            // grpVariazioniMovimento
            // 
            this.grpVariazioniMovimento.Controls.Add(this.txtIdentificativoRegistro);
            this.grpVariazioniMovimento.Controls.Add(this.lblIdentificativoMovimento);
            this.grpVariazioniMovimento.Controls.Add(this.lblIdentificativoRegistro);
            this.grpVariazioniMovimento.Controls.Add(this.btnRecuperaMovimentoRentri);
            this.grpVariazioniMovimento.Controls.Add(this.txtIdentificativoMovimento);
            this.grpVariazioniMovimento.ForeColor = System.Drawing.Color.MidnightBlue;
            this.grpVariazioniMovimento.Location = new System.Drawing.Point(7, 7);
            this.grpVariazioniMovimento.Name = "grpVariazioniMovimento";
            this.grpVariazioniMovimento.Size = new System.Drawing.Size(423, 83);
            this.grpVariazioniMovimento.TabIndex = 5;
            this.grpVariazioniMovimento.TabStop = false;
            this.grpVariazioniMovimento.Text = "Variazioni movimento";
            // 
            // grpConnessione
            // 
            this.grpConnessione.Controls.Add(this.txtDitta);
            this.grpConnessione.Controls.Add(this.label1);
            this.grpConnessione.Controls.Add(this.label2);
            this.grpConnessione.Controls.Add(this.txtODBC);
            this.grpConnessione.ForeColor = System.Drawing.Color.MidnightBlue;
            this.grpConnessione.Location = new System.Drawing.Point(12, 12);
            this.grpConnessione.Name = "grpConnessione";
            this.grpConnessione.Size = new System.Drawing.Size(664, 83);
            this.grpConnessione.TabIndex = 6;
            this.grpConnessione.TabStop = false;
            this.grpConnessione.Text = "Connessione";
            // 
            // txtDitta
            // 
            this.txtDitta.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Bold);
            this.txtDitta.Location = new System.Drawing.Point(16, 46);
            this.txtDitta.Name = "txtDitta";
            this.txtDitta.Size = new System.Drawing.Size(35, 23);
            this.txtDitta.TabIndex = 0;
            this.txtDitta.Text = "0001";
            this.txtDitta.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(57, 28);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(39, 15);
            this.label1.TabIndex = 4;
            this.label1.Text = "ODBC";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(16, 28);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(32, 15);
            this.label2.TabIndex = 2;
            this.label2.Text = "Ditta";
            // 
            // txtODBC
            // 
            this.txtODBC.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Bold);
            this.txtODBC.Location = new System.Drawing.Point(57, 46);
            this.txtODBC.Name = "txtODBC";
            this.txtODBC.Size = new System.Drawing.Size(593, 23);
            this.txtODBC.TabIndex = 1;
            this.txtODBC.Text = "DSN=GECOEVOLUTION;UID=sa;PWD=<password>;TRUSTED_CONNECTION=no";
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Location = new System.Drawing.Point(12, 101);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(664, 332);
            this.tabControl1.TabIndex = 8;
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.groupBox2);
            this.tabPage1.Controls.Add(this.grpVariazioniMovimento);
            this.tabPage1.Location = new System.Drawing.Point(4, 24);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(656, 304);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "Registro C/S";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.label8);
            this.groupBox2.Controls.Add(this.txtDataMovA);
            this.groupBox2.Controls.Add(this.label9);
            this.groupBox2.Controls.Add(this.txtDataMovDA);
            this.groupBox2.Controls.Add(this.btnProva);
            this.groupBox2.Controls.Add(this.label7);
            this.groupBox2.Controls.Add(this.txtMovA);
            this.groupBox2.Controls.Add(this.label6);
            this.groupBox2.Controls.Add(this.txtMovDA);
            this.groupBox2.Controls.Add(this.txtAnno);
            this.groupBox2.Controls.Add(this.label4);
            this.groupBox2.Controls.Add(this.label5);
            this.groupBox2.Controls.Add(this.btnDefinitivo);
            this.groupBox2.Controls.Add(this.txtSerie);
            this.groupBox2.ForeColor = System.Drawing.Color.MidnightBlue;
            this.groupBox2.Location = new System.Drawing.Point(7, 96);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(423, 125);
            this.groupBox2.TabIndex = 6;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "PDF";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(178, 73);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(72, 15);
            this.label8.TabIndex = 13;
            this.label8.Text = "Data mov. A";
            // 
            // txtDataMovA
            // 
            this.txtDataMovA.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Bold);
            this.txtDataMovA.Location = new System.Drawing.Point(178, 91);
            this.txtDataMovA.Name = "txtDataMovA";
            this.txtDataMovA.Size = new System.Drawing.Size(76, 23);
            this.txtDataMovA.TabIndex = 12;
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(96, 73);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(80, 15);
            this.label9.TabIndex = 11;
            this.label9.Text = "Data mov. DA";
            // 
            // txtDataMovDA
            // 
            this.txtDataMovDA.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Bold);
            this.txtDataMovDA.Location = new System.Drawing.Point(96, 91);
            this.txtDataMovDA.Name = "txtDataMovDA";
            this.txtDataMovDA.Size = new System.Drawing.Size(76, 23);
            this.txtDataMovDA.TabIndex = 10;
            // 
            // btnProva
            // 
            this.btnProva.Location = new System.Drawing.Point(260, 89);
            this.btnProva.Name = "btnProva";
            this.btnProva.Size = new System.Drawing.Size(75, 24);
            this.btnProva.TabIndex = 9;
            this.btnProva.Text = "Prova";
            this.btnProva.UseVisualStyleBackColor = true;
            this.btnProva.Click += new System.EventHandler(this.btnProva_Click);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(178, 28);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(45, 15);
            this.label7.TabIndex = 8;
            this.label7.Text = "Mov. A";
            // 
            // txtMovA
            // 
            this.txtMovA.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Bold);
            this.txtMovA.Location = new System.Drawing.Point(178, 46);
            this.txtMovA.Name = "txtMovA";
            this.txtMovA.Size = new System.Drawing.Size(76, 23);
            this.txtMovA.TabIndex = 7;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(96, 28);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(53, 15);
            this.label6.TabIndex = 6;
            this.label6.Text = "Mov. DA";
            // 
            // txtMovDA
            // 
            this.txtMovDA.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Bold);
            this.txtMovDA.Location = new System.Drawing.Point(96, 46);
            this.txtMovDA.Name = "txtMovDA";
            this.txtMovDA.Size = new System.Drawing.Size(76, 23);
            this.txtMovDA.TabIndex = 5;
            // 
            // txtAnno
            // 
            this.txtAnno.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Bold);
            this.txtAnno.Location = new System.Drawing.Point(16, 46);
            this.txtAnno.Name = "txtAnno";
            this.txtAnno.Size = new System.Drawing.Size(36, 23);
            this.txtAnno.TabIndex = 0;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(58, 28);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(32, 15);
            this.label4.TabIndex = 4;
            this.label4.Text = "Serie";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(16, 28);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(36, 15);
            this.label5.TabIndex = 2;
            this.label5.Text = "Anno";
            // 
            // btnDefinitivo
            // 
            this.btnDefinitivo.Location = new System.Drawing.Point(260, 46);
            this.btnDefinitivo.Name = "btnDefinitivo";
            this.btnDefinitivo.Size = new System.Drawing.Size(75, 24);
            this.btnDefinitivo.TabIndex = 3;
            this.btnDefinitivo.Text = "Definitivo";
            this.btnDefinitivo.UseVisualStyleBackColor = true;
            this.btnDefinitivo.Click += new System.EventHandler(this.btnDefinitivo_Click);
            // 
            // txtSerie
            // 
            this.txtSerie.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Bold);
            this.txtSerie.Location = new System.Drawing.Point(58, 46);
            this.txtSerie.Name = "txtSerie";
            this.txtSerie.Size = new System.Drawing.Size(32, 23);
            this.txtSerie.TabIndex = 1;
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.groupBox1);
            this.tabPage2.Location = new System.Drawing.Point(4, 24);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage2.Size = new System.Drawing.Size(656, 304);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "Formulario";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.btnNote);
            this.groupBox1.Controls.Add(this.btnTrasmOp);
            this.groupBox1.Controls.Add(this.groupBox5);
            this.groupBox1.Controls.Add(this.btnDownloadXFIR);
            this.groupBox1.Controls.Add(this.btnAnnulla);
            this.groupBox1.Controls.Add(this.btnStampaPDF);
            this.groupBox1.Controls.Add(this.btnElenco);
            this.groupBox1.Controls.Add(this.txtCodifica);
            this.groupBox1.Controls.Add(this.btnCodifiche);
            this.groupBox1.Controls.Add(this.lblCodifica);
            this.groupBox1.Controls.Add(this.btnDettaglio);
            this.groupBox1.Controls.Add(this.btnStato);
            this.groupBox1.Controls.Add(this.txtTransazione);
            this.groupBox1.Controls.Add(this.btnEsito);
            this.groupBox1.Controls.Add(this.lblTransazione);
            this.groupBox1.Controls.Add(this.rbTrasportatore);
            this.groupBox1.Controls.Add(this.rbProduttore);
            this.groupBox1.Controls.Add(this.btnRilascia);
            this.groupBox1.Controls.Add(this.btnAcquisisci);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.txtNumeroFIR);
            this.groupBox1.Controls.Add(this.txtBlocco);
            this.groupBox1.Controls.Add(this.lblBlocco);
            this.groupBox1.ForeColor = System.Drawing.Color.MidnightBlue;
            this.groupBox1.Location = new System.Drawing.Point(7, 7);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(639, 291);
            this.groupBox1.TabIndex = 8;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "XFIR";
            // 
            // btnNote
            // 
            this.btnNote.BackColor = System.Drawing.Color.FromArgb(192, 255, 192);
            this.btnNote.Location = new System.Drawing.Point(224, 249);
            this.btnNote.Name = "btnNote";
            this.btnNote.Size = new System.Drawing.Size(87, 25);
            this.btnNote.TabIndex = 40;
            this.btnNote.Text = "Note";
            this.btnNote.UseVisualStyleBackColor = false;
            this.btnNote.Click += new System.EventHandler(this.btnNote_Click);
            // 
            // btnTrasmOp
            // 
            this.btnTrasmOp.BackColor = System.Drawing.Color.FromArgb(192, 255, 192);
            this.btnTrasmOp.Location = new System.Drawing.Point(428, 193);
            this.btnTrasmOp.Name = "btnTrasmOp";
            this.btnTrasmOp.Size = new System.Drawing.Size(87, 25);
            this.btnTrasmOp.TabIndex = 38;
            this.btnTrasmOp.Text = "Trassm. op.";
            this.btnTrasmOp.UseVisualStyleBackColor = false;
            this.btnTrasmOp.Click += new System.EventHandler(this.btnTrasmOp_Click);
            // 
            // groupBox5
            // 
            this.groupBox5.Controls.Add(this.btnCredenziali);
            this.groupBox5.Controls.Add(this.btnBoarding);
            this.groupBox5.Controls.Add(this.btnDettaglioDispositivo);
            this.groupBox5.Controls.Add(this.btnDettaglioCredenziali);
            this.groupBox5.Controls.Add(this.btnLog);
            this.groupBox5.Controls.Add(this.btnFirma);
            this.groupBox5.Controls.Add(this.txtCredenzialiID);
            this.groupBox5.Controls.Add(this.label16);
            this.groupBox5.Controls.Add(this.btnInformazioniCredenziali);
            this.groupBox5.Location = new System.Drawing.Point(422, 19);
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.Size = new System.Drawing.Size(211, 168);
            this.groupBox5.TabIndex = 37;
            this.groupBox5.TabStop = false;
            this.groupBox5.Text = "CA-Rentri";
            // 
            // btnCredenziali
            // 
            this.btnCredenziali.BackColor = System.Drawing.Color.FromArgb(192, 255, 192);
            this.btnCredenziali.Location = new System.Drawing.Point(115, 132);
            this.btnCredenziali.Name = "btnCredenziali";
            this.btnCredenziali.Size = new System.Drawing.Size(87, 25);
            this.btnCredenziali.TabIndex = 44;
            this.btnCredenziali.Text = "Credenziali";
            this.btnCredenziali.UseVisualStyleBackColor = false;
            this.btnCredenziali.Click += new System.EventHandler(this.btnCredenziali_Click);
            // 
            // btnBoarding
            // 
            this.btnBoarding.BackColor = System.Drawing.Color.FromArgb(192, 255, 192);
            this.btnBoarding.Location = new System.Drawing.Point(6, 132);
            this.btnBoarding.Name = "btnBoarding";
            this.btnBoarding.Size = new System.Drawing.Size(87, 25);
            this.btnBoarding.TabIndex = 38;
            this.btnBoarding.Text = "Boarding";
            this.btnBoarding.UseVisualStyleBackColor = false;
            this.btnBoarding.Click += new System.EventHandler(this.btnBoarding_Click);
            // 
            // btnDettaglioDispositivo
            // 
            this.btnDettaglioDispositivo.BackColor = System.Drawing.Color.FromArgb(192, 255, 192);
            this.btnDettaglioDispositivo.Location = new System.Drawing.Point(115, 101);
            this.btnDettaglioDispositivo.Name = "btnDettaglioDispositivo";
            this.btnDettaglioDispositivo.Size = new System.Drawing.Size(87, 25);
            this.btnDettaglioDispositivo.TabIndex = 43;
            this.btnDettaglioDispositivo.Text = "Dispositivi";
            this.btnDettaglioDispositivo.UseVisualStyleBackColor = false;
            this.btnDettaglioDispositivo.Click += new System.EventHandler(this.btnDettaglioDispositivo_Click);
            // 
            // btnDettaglioCredenziali
            // 
            this.btnDettaglioCredenziali.BackColor = System.Drawing.Color.FromArgb(192, 255, 192);
            this.btnDettaglioCredenziali.Location = new System.Drawing.Point(115, 70);
            this.btnDettaglioCredenziali.Name = "btnDettaglioCredenziali";
            this.btnDettaglioCredenziali.Size = new System.Drawing.Size(87, 25);
            this.btnDettaglioCredenziali.TabIndex = 42;
            this.btnDettaglioCredenziali.Text = "Dettaglio";
            this.btnDettaglioCredenziali.UseVisualStyleBackColor = false;
            this.btnDettaglioCredenziali.Click += new System.EventHandler(this.btnDettaglioCredenziali_Click);
            // 
            // btnLog
            // 
            this.btnLog.BackColor = System.Drawing.Color.FromArgb(192, 255, 192);
            this.btnLog.Location = new System.Drawing.Point(6, 101);
            this.btnLog.Name = "btnLog";
            this.btnLog.Size = new System.Drawing.Size(87, 25);
            this.btnLog.TabIndex = 41;
            this.btnLog.Text = "Log";
            this.btnLog.UseVisualStyleBackColor = false;
            this.btnLog.Click += new System.EventHandler(this.btnLog_Click);
            // 
            // btnFirma
            // 
            this.btnFirma.BackColor = System.Drawing.Color.FromArgb(192, 255, 192);
            this.btnFirma.Location = new System.Drawing.Point(115, 38);
            this.btnFirma.Name = "btnFirma";
            this.btnFirma.Size = new System.Drawing.Size(87, 25);
            this.btnFirma.TabIndex = 39;
            this.btnFirma.Text = "Firma";
            this.btnFirma.UseVisualStyleBackColor = false;
            this.btnFirma.Click += new System.EventHandler(this.btnFirma_Click);
            // 
            // txtCredenzialiID
            // 
            this.txtCredenzialiID.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Bold);
            this.txtCredenzialiID.Location = new System.Drawing.Point(6, 40);
            this.txtCredenzialiID.Name = "txtCredenzialiID";
            this.txtCredenzialiID.Size = new System.Drawing.Size(92, 23);
            this.txtCredenzialiID.TabIndex = 36;
            this.txtCredenzialiID.Text = "<CREDENZIALI_ID>";
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.Location = new System.Drawing.Point(6, 22);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(79, 15);
            this.label16.TabIndex = 37;
            this.label16.Text = "Credenziali ID";
            // 
            // btnInformazioniCredenziali
            // 
            this.btnInformazioniCredenziali.BackColor = System.Drawing.Color.FromArgb(192, 255, 192);
            this.btnInformazioniCredenziali.Location = new System.Drawing.Point(6, 70);
            this.btnInformazioniCredenziali.Name = "btnInformazioniCredenziali";
            this.btnInformazioniCredenziali.Size = new System.Drawing.Size(87, 25);
            this.btnInformazioniCredenziali.TabIndex = 35;
            this.btnInformazioniCredenziali.Text = "Informazioni";
            this.btnInformazioniCredenziali.UseVisualStyleBackColor = false;
            this.btnInformazioniCredenziali.Click += new System.EventHandler(this.btnInformazioni_Click);
            // 
            // btnDownloadXFIR
            // 
            this.btnDownloadXFIR.BackColor = System.Drawing.Color.FromArgb(192, 255, 192);
            this.btnDownloadXFIR.Location = new System.Drawing.Point(317, 218);
            this.btnDownloadXFIR.Name = "btnDownloadXFIR";
            this.btnDownloadXFIR.Size = new System.Drawing.Size(87, 25);
            this.btnDownloadXFIR.TabIndex = 34;
            this.btnDownloadXFIR.Text = "Download";
            this.btnDownloadXFIR.UseVisualStyleBackColor = false;
            this.btnDownloadXFIR.Click += new System.EventHandler(this.btnDownloadXFIR_Click);
            // 
            // btnAnnulla
            // 
            this.btnAnnulla.BackColor = System.Drawing.Color.FromArgb(192, 255, 192);
            this.btnAnnulla.Location = new System.Drawing.Point(317, 249);
            this.btnAnnulla.Name = "btnAnnulla";
            this.btnAnnulla.Size = new System.Drawing.Size(87, 25);
            this.btnAnnulla.TabIndex = 32;
            this.btnAnnulla.Text = "Annulla";
            this.btnAnnulla.UseVisualStyleBackColor = false;
            this.btnAnnulla.Click += new System.EventHandler(this.btnAnnulla_Click);
            // 
            // btnStampaPDF
            // 
            this.btnStampaPDF.BackColor = System.Drawing.Color.FromArgb(192, 255, 192);
            this.btnStampaPDF.Location = new System.Drawing.Point(224, 218);
            this.btnStampaPDF.Name = "btnStampaPDF";
            this.btnStampaPDF.Size = new System.Drawing.Size(87, 25);
            this.btnStampaPDF.TabIndex = 31;
            this.btnStampaPDF.Text = "PDF";
            this.btnStampaPDF.UseVisualStyleBackColor = false;
            this.btnStampaPDF.Click += new System.EventHandler(this.btnStampaPDF_Click);
            // 
            // btnElenco
            // 
            this.btnElenco.BackColor = System.Drawing.Color.FromArgb(192, 255, 192);
            this.btnElenco.Location = new System.Drawing.Point(317, 40);
            this.btnElenco.Name = "btnElenco";
            this.btnElenco.Size = new System.Drawing.Size(87, 25);
            this.btnElenco.TabIndex = 23;
            this.btnElenco.Text = "Elenco";
            this.btnElenco.UseVisualStyleBackColor = false;
            this.btnElenco.Click += new System.EventHandler(this.btnElenco_Click);
            // 
            // txtCodifica
            // 
            this.txtCodifica.Font = new System.Drawing.Font("Segoe UI Semibold", 9f, System.Drawing.FontStyle.Bold);
            this.txtCodifica.Location = new System.Drawing.Point(428, 251);
            this.txtCodifica.Name = "txtCodifica";
            this.txtCodifica.Size = new System.Drawing.Size(99, 23);
            this.txtCodifica.TabIndex = 20;
            // 
            // btnCodifiche
            // 
            this.btnCodifiche.BackColor = System.Drawing.Color.FromArgb(192, 255, 192);
            this.btnCodifiche.Location = new System.Drawing.Point(533, 250);
            this.btnCodifiche.Name = "btnCodifiche";
            this.btnCodifiche.Size = new System.Drawing.Size(87, 25);
            this.btnCodifiche.TabIndex = 22;
            this.btnCodifiche.Text = "Recupera";
            this.btnCodifiche.UseVisualStyleBackColor = false;
            this.btnCodifiche.Click += new System.EventHandler(this.btnCodifiche_Click);
            // 
            // lblCodifica
            // 
            this.lblCodifica.AutoSize = true;
            this.lblCodifica.Location = new System.Drawing.Point(428, 233);
            this.lblCodifica.Name = "lblCodifica";
            this.lblCodifica.Size = new System.Drawing.Size(51, 15);
            this.lblCodifica.TabIndex = 21;
            this.lblCodifica.Text = "Codifica";
            // 
            // btnDettaglio
            // 
            this.btnDettaglio.BackColor = System.Drawing.Color.FromArgb(192, 255, 192);
            this.btnDettaglio.Location = new System.Drawing.Point(224, 156);
            this.btnDettaglio.Name = "btnDettaglio";
            this.btnDettaglio.Size = new System.Drawing.Size(87, 25);
            this.btnDettaglio.TabIndex = 18;
            this.btnDettaglio.Text = "Dettaglio";
            this.btnDettaglio.UseVisualStyleBackColor = false;
            this.btnDettaglio.Click += new System.EventHandler(this.btnDettaglio_Click);
            // 
            // btnStato
            // 
            this.btnStato.BackColor = System.Drawing.Color.FromArgb(192, 255, 192);
            this.btnStato.Location = new System.Drawing.Point(317, 156);
            this.btnStato.Name = "btnStato";
            this.btnStato.Size = new System.Drawing.Size(87, 25);
            this.btnStato.TabIndex = 17;
            this.btnStato.Text = "Stato";
            this.btnStato.UseVisualStyleBackColor = false;
            this.btnStato.Click += new System.EventHandler(this.btnStato_Click);
            // 
            // txtTransazione
            // 
            this.txtTransazione.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Bold);
            this.txtTransazione.Location = new System.Drawing.Point(16, 89);
            this.txtTransazione.Name = "txtTransazione";
            this.txtTransazione.Size = new System.Drawing.Size(295, 23);
            this.txtTransazione.TabIndex = 14;
            // 
            // btnEsito
            // 
            this.btnEsito.BackColor = System.Drawing.Color.FromArgb(192, 255, 192);
            this.btnEsito.Location = new System.Drawing.Point(317, 88);
            this.btnEsito.Name = "btnEsito";
            this.btnEsito.Size = new System.Drawing.Size(87, 25);
            this.btnEsito.TabIndex = 16;
            this.btnEsito.Text = "Verifica";
            this.btnEsito.UseVisualStyleBackColor = false;
            this.btnEsito.Click += new System.EventHandler(this.btnEsito_Click);
            // 
            // lblTransazione
            // 
            this.lblTransazione.AutoSize = true;
            this.lblTransazione.Location = new System.Drawing.Point(16, 71);
            this.lblTransazione.Name = "lblTransazione";
            this.lblTransazione.Size = new System.Drawing.Size(68, 15);
            this.lblTransazione.TabIndex = 15;
            this.lblTransazione.Text = "Transazione";
            // 
            // rbTrasportatore
            // 
            this.rbTrasportatore.AutoSize = true;
            this.rbTrasportatore.Location = new System.Drawing.Point(104, 185);
            this.rbTrasportatore.Name = "rbTrasportatore";
            this.rbTrasportatore.Size = new System.Drawing.Size(94, 19);
            this.rbTrasportatore.TabIndex = 13;
            this.rbTrasportatore.Text = "Trasportatore";
            this.rbTrasportatore.UseVisualStyleBackColor = true;
            // 
            // rbProduttore
            // 
            this.rbProduttore.AutoSize = true;
            this.rbProduttore.Checked = true;
            this.rbProduttore.Location = new System.Drawing.Point(16, 185);
            this.rbProduttore.Name = "rbProduttore";
            this.rbProduttore.Size = new System.Drawing.Size(82, 19);
            this.rbProduttore.TabIndex = 12;
            this.rbProduttore.TabStop = true;
            this.rbProduttore.Text = "Produttore";
            this.rbProduttore.UseVisualStyleBackColor = true;
            // 
            // btnRilascia
            // 
            this.btnRilascia.BackColor = System.Drawing.SystemColors.Control;
            this.btnRilascia.Location = new System.Drawing.Point(317, 187);
            this.btnRilascia.Name = "btnRilascia";
            this.btnRilascia.Size = new System.Drawing.Size(87, 25);
            this.btnRilascia.TabIndex = 11;
            this.btnRilascia.Text = "Rilascia";
            this.btnRilascia.UseVisualStyleBackColor = false;
            this.btnRilascia.Click += new System.EventHandler(this.btnRilascia_Click);
            // 
            // btnAcquisisci
            // 
            this.btnAcquisisci.BackColor = System.Drawing.SystemColors.Control;
            this.btnAcquisisci.Location = new System.Drawing.Point(224, 187);
            this.btnAcquisisci.Name = "btnAcquisisci";
            this.btnAcquisisci.Size = new System.Drawing.Size(87, 25);
            this.btnAcquisisci.TabIndex = 10;
            this.btnAcquisisci.Text = "Acquisisci";
            this.btnAcquisisci.UseVisualStyleBackColor = false;
            this.btnAcquisisci.Click += new System.EventHandler(this.btnAcquisisci_Click);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(16, 138);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(70, 15);
            this.label3.TabIndex = 9;
            this.label3.Text = "Numero FIR";
            // 
            // txtNumeroFIR
            // 
            this.txtNumeroFIR.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Bold);
            this.txtNumeroFIR.Location = new System.Drawing.Point(16, 156);
            this.txtNumeroFIR.Name = "txtNumeroFIR";
            this.txtNumeroFIR.Size = new System.Drawing.Size(182, 23);
            this.txtNumeroFIR.TabIndex = 8;
            this.txtNumeroFIR.Text = "YTNWR 000055 MV";
            // 
            // txtBlocco
            // 
            this.txtBlocco.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Bold);
            this.txtBlocco.Location = new System.Drawing.Point(16, 40);
            this.txtBlocco.Name = "txtBlocco";
            this.txtBlocco.Size = new System.Drawing.Size(78, 23);
            this.txtBlocco.TabIndex = 0;
            this.txtBlocco.Text = "YTNWR";
            // 
            // lblBlocco
            // 
            this.lblBlocco.AutoSize = true;
            this.lblBlocco.Location = new System.Drawing.Point(16, 22);
            this.lblBlocco.Name = "lblBlocco";
            this.lblBlocco.Size = new System.Drawing.Size(43, 15);
            this.lblBlocco.TabIndex = 2;
            this.lblBlocco.Text = "Blocco";
            // 
            // frmTools
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(687, 445);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.grpConnessione);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmTools";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "RENTRI Tools";
            this.grpVariazioniMovimento.ResumeLayout(false);
            this.grpVariazioniMovimento.PerformLayout();
            this.grpConnessione.ResumeLayout(false);
            this.grpConnessione.PerformLayout();
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.tabPage2.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox5.ResumeLayout(false);
            this.groupBox5.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TextBox txtIdentificativoRegistro;
        private System.Windows.Forms.TextBox txtIdentificativoMovimento;
        private System.Windows.Forms.Label lblIdentificativoRegistro;
        private System.Windows.Forms.Button btnRecuperaMovimentoRentri;
        private System.Windows.Forms.Label lblIdentificativoMovimento;
        private System.Windows.Forms.GroupBox grpVariazioniMovimento;
        private System.Windows.Forms.GroupBox grpConnessione;
        private System.Windows.Forms.TextBox txtDitta;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox txtODBC;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.TextBox txtBlocco;
        private System.Windows.Forms.Label lblBlocco;
        private System.Windows.Forms.TextBox txtTransazione;
        private System.Windows.Forms.Button btnEsito;
        private System.Windows.Forms.Label lblTransazione;
        private System.Windows.Forms.RadioButton rbTrasportatore;
        private System.Windows.Forms.RadioButton rbProduttore;
        private System.Windows.Forms.Button btnRilascia;
        private System.Windows.Forms.Button btnAcquisisci;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox txtNumeroFIR;
        private System.Windows.Forms.Button btnStato;
        private System.Windows.Forms.Button btnDettaglio;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.TextBox txtMovA;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox txtMovDA;
        private System.Windows.Forms.TextBox txtAnno;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Button btnDefinitivo;
        private System.Windows.Forms.TextBox txtSerie;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.TextBox txtDataMovA;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.TextBox txtDataMovDA;
        private System.Windows.Forms.Button btnProva;
        private System.Windows.Forms.TextBox txtCodifica;
        private System.Windows.Forms.Button btnCodifiche;
        private System.Windows.Forms.Label lblCodifica;
        private System.Windows.Forms.Button btnElenco;
        private System.Windows.Forms.Button btnAnnulla;
        private System.Windows.Forms.Button btnStampaPDF;
        private System.Windows.Forms.Button btnDownloadXFIR;
        private System.Windows.Forms.GroupBox groupBox5;
        private System.Windows.Forms.Button btnInformazioniCredenziali;
        private System.Windows.Forms.TextBox txtCredenzialiID;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.Button btnFirma;
        private System.Windows.Forms.Button btnLog;
        private System.Windows.Forms.Button btnDettaglioCredenziali;
        private System.Windows.Forms.Button btnDettaglioDispositivo;
        private System.Windows.Forms.Button btnBoarding;
        private System.Windows.Forms.Button btnCredenziali;
        private System.Windows.Forms.Button btnTrasmOp;
        private System.Windows.Forms.Button btnNote;
    }
}
