-- Demo rows: the plainest set with which each job runs once from the README.
-- {PDF} is replaced by the start script with the companies' PDF folder, {EDOK} with the address of
-- the preservation service's stand-in.
INSERT INTO Ditta (CODDIT, RAGDIT, INDIRIZZO, CAP, CITTA, PROVI, PIVA, CONS_EDOK_API, CONS_EDOK_AUTH, CONS_EDOK_USER, CONS_EDOK_PWD, CONS_EDOK_CUSTOMER_ID, CONS_EDOK_COMPANY_ID) VALUES
 ('0001', 'Demo Rifiuti Srl', 'Via Roma 1', '20100', 'Milano', 'MI', '12345678901', '{EDOK}/api', '{EDOK}/token', 'demo', 'demo-edok', 'C0001', '0001'),
 ('0002', 'Demo Ecologia Spa', 'Via Po 2', '10100', 'Torino', 'TO', '10987654321', '{EDOK}/api', '{EDOK}/token', 'demo', 'demo-edok', 'C0001', '0002');
INSERT INTO DITTA_RIFI (CODDIT, RENTRI_NUM_ISCR, RENTRI_PATH_PDF, RENTRI_PASSWORD, RENTRI_PATH_P12, RIF_ALBO, RIF_TRASPABI, RENTRI_DEMO, RENTRI_API_VER, RENTRI_INVIO, RENTRI_ORDMOV) VALUES
 ('0001', 'OP0000000001', '{PDF}0001/', 'demo0001', '12345678901.P12', 'MI/000001', 1, 'S', 'v1.0', 'N', 'N'),
 ('0002', 'OP0000000002', '{PDF}0002/', 'demo0002', '10987654321.P12', 'TO/000002', 1, 'S', 'v1.0', 'N', 'N');
-- Code tables
INSERT INTO RIF_STATOFISICO (RIFSTATOFIS, RIF_RENTRI) VALUES (1, 'S'), (2, 'L'), (3, 'SP'), (4, 'FP'), (5, 'VS');
INSERT INTO RIF_TABCER (RIFCODCER, RIFDESCER) VALUES ('150101', 'imballaggi di carta e cartone'), ('150102', 'imballaggi di plastica'), ('200301', 'rifiuti urbani non differenziati');
-- Registers: 0001 series 1 and 3 are open on the registry, series 2 is still to be opened; 0002 series 1 is open.
INSERT INTO RIFI_REGISTRINUMER0001 (RIF_REGSERIE, RIF_REGDESC, RE_IDREG, RE_UNILOC, RE_STATO, RE_CHIUSO, FLG_CR, FLG_PR, FLG_RE, FLG_SM, FLG_TR, FLG_IN, RECUPERO, SMALTIMENTO, DT_CREATO, DT_MODIF) VALUES
 (1, 'Registro carico e scarico sede', 'RDEMO000001', 'OP0000000001-MI0001', 'Attivo', 'N', 'N', 'S', 'N', 'N', 'S', 'N', '', '', '2025-01-02 09:00:00', '2025-01-02 09:00:00'),
 (2, 'Registro impianto di Monza', '', 'OP0000000001-MI0002', '', 'N', 'N', 'N', 'S', 'N', 'N', 'N', 'R13', '', '2025-03-01 09:00:00', '2025-03-01 09:00:00'),
 (3, 'Registro trasporti', 'RDEMO000002', 'OP0000000001-MI0001', 'Attivo', 'N', 'N', 'N', 'N', 'N', 'S', 'N', '', '', '2025-01-02 09:00:00', '2025-01-02 09:00:00');
INSERT INTO RIFI_REGISTRINUMER0002 (RIF_REGSERIE, RIF_REGDESC, RE_IDREG, RE_UNILOC, RE_STATO, RE_CHIUSO, FLG_CR, FLG_PR, FLG_RE, FLG_SM, FLG_TR, FLG_IN, RECUPERO, SMALTIMENTO, DT_CREATO, DT_MODIF) VALUES
 (1, 'Registro sede di Torino', 'RDEMO000003', 'OP0000000002-TO0001', 'Attivo', 'N', 'N', 'S', 'N', 'N', 'N', 'N', '', '', '2025-01-02 09:00:00', '2025-01-02 09:00:00');
-- Movements of 2025. 0001 series 1: a production, a delivery with carrier and destination, a production
-- at a site abroad, all numbered and not yet sent. 0002 series 1: two movements already accepted.
INSERT INTO RIF_MOVIM0001 (RIF_ANNO, RIFSERIE, RIFNUMMOV, RE_PROGRES, RIFDATAMOV, DATA_CRE, RIFTIPOMOV, RIFCAUREN, RIFCODCER, RIFDESCER, RIFSTATOFIS,
  RIFUNMIS, RIFQTAMOV, RIF_PERI, MOV_NOTE, ORI_URB, RIFDESTINA, RIF_RECU, RIF_SMAL, RE_UMRES, RE_INVIATO, RE_TRANS,
  RIFPRODUT, P_DENO, P_COFI, P_IVA, P_INDI, P_CAP, P_CITTA, P_PR, P_ISTATPROV, P_ISTATCOM, RIFESTERO, RIFISOEST,
  RIFPRODUT_R, RIFP_R_DENO, RIFP_R_INDI, RIFP_R_CAP, RIFP_R_CITTA, RIFP_R_PR, RIFESTERO_U, RIFISOEST_U,
  RIFTRASPORT, T_DENO, T_COFI, T_IVA, RIFTRALBO, RIF_DESTIN, RAGDES, D_COFI, D_IVA, RIF_DESTIN_IMPANR, RIFISOIMP) VALUES
 (2025, 1, 1, 1, '2025-01-10', '2025-01-10 10:00:00', 'C', 'NP', '150101', '', 1, 'K', 120.5, '', 'Prima produzione', 'N', 'R', 'R13', '', '', 'N', 0,
  1, 'Demo Rifiuti Srl', '12345678901', '12345678901', 'Via Roma 1', '20100', 'Milano', 'MI', 15, 146, 'N', '',
  0, '', '', '', '', '', '', '', 0, '', '', '', '', 0, '', '', '', '', ''),
 (2025, 1, 2, 2, '2025-01-20', '2025-01-20 11:30:00', 'S', 'DT', '150101', '', 1, 'K', 120.5, '', 'Conferimento a impianto', 'N', 'R', 'R13', '', '', 'N', 0,
  1, 'Demo Rifiuti Srl', '12345678901', '12345678901', 'Via Roma 1', '20100', 'Milano', 'MI', 15, 146, 'N', '',
  0, '', '', '', '', '', '', '', 2, 'Trasporti Veloci Srl', '11122233344', '11122233344', 'MI/123456', 1, 'Impianto Recupero Spa', '55566677788', '55566677788', 'AUT-2024-15', 'IT'),
 (2025, 1, 3, 3, '2025-02-03', '2025-02-03 08:15:00', 'C', 'NP', '150102', '', 3, 'K', 40, 'HP4', 'Produzione in cantiere estero', 'N', 'R', 'R13', '', '', 'N', 0,
  1, 'Demo Rifiuti Srl', '12345678901', '12345678901', 'Via Roma 1', '20100', 'Milano', 'MI', 15, 146, 'N', '',
  5, 'Cantiere Nizza', 'Rue de France 10', '06000', 'Nice', '', 'S', 'FR', 0, '', '', '', '', 0, '', '', '', '', '');
INSERT INTO RIF_MOVIM0002 (RIF_ANNO, RIFSERIE, RIFNUMMOV, RE_PROGRES, RIFDATAMOV, DATA_CRE, RIFTIPOMOV, RIFCAUREN, RIFCODCER, RIFDESCER, RIFSTATOFIS,
  RIFUNMIS, RIFQTAMOV, RIF_PERI, MOV_NOTE, ORI_URB, RIFDESTINA, RIF_RECU, RIF_SMAL, RE_UMRES, RE_INVIATO, RE_MOVIMENTO, RE_TRANS,
  RIFPRODUT, P_DENO, P_COFI, P_IVA, P_INDI, P_CAP, P_CITTA, P_PR, P_ISTATPROV, P_ISTATCOM, RIFESTERO, RIFISOEST, RIFPRODUT_R, RIFTRASPORT, RIF_DESTIN) VALUES
 (2025, 1, 1, 1, '2025-02-10', '2025-02-10 09:00:00', 'C', 'NP', '200301', '', 1, 'K', 300, '', 'Produzione', 'N', 'R', 'R13', '', '', 'S', 'MDEMO00000000000001', 0,
  1, 'Demo Ecologia Spa', '10987654321', '10987654321', 'Via Po 2', '10100', 'Torino', 'TO', 1, 272, 'N', '', 0, 0, 0),
 (2025, 1, 2, 2, '2025-02-20', '2025-02-20 09:00:00', 'C', 'NP', '200301', '', 1, 'K', 150, '', 'Produzione', 'N', 'R', 'R13', '', '', 'S', 'MDEMO00000000000002', 0,
  1, 'Demo Ecologia Spa', '10987654321', '10987654321', 'Via Po 2', '10100', 'Torino', 'TO', 1, 272, 'N', '', 0, 0, 0);
-- The export cycle that RPR names.
INSERT INTO RENTRI_CICLI0002 (Id, descrizione, Registro, conservazione, digest_vidim) VALUES ('6806b697-8029-4ec0-ae94-a645e05828b3', 'Esportazione registro 2025', 1, 0, NULL);
-- Text columns that the code dereferences hold '' rather than NULL.
UPDATE RIF_MOVIM0001 SET FORM_SERIE = '', FORM_ANNO = '', FLG_VVFIR = '', VVFIR = '', RENTRIFIR = '', RE_TIPO = '', RIF_CARICO = '';
UPDATE RIF_MOVIM0002 SET FORM_SERIE = '', FORM_ANNO = '', FLG_VVFIR = '', VVFIR = '', RENTRIFIR = '', RE_TIPO = '', RIF_CARICO = '';
-- Paper forms (FIR) of company 0001: subjects, destination and plant, a service call with its extra
-- service row and crew, an intervention with its crew, the crew of movement 2025/1/2, employees, trucks.
INSERT INTO COMUNI_ISTAT (PROVINCIA, COMUNE, DENOMI) VALUES (15, 146, 'Milano'), (108, 33, 'Monza'), (1, 272, 'Torino');
INSERT INTO PROV_ISTAT (CODICE, SIGLA) VALUES (15, 'MI'), (108, 'MB'), (1, 'TO');
INSERT INTO RIF_SMALTIMENTO (RIFSMAL) VALUES ('D15');
INSERT INTO RIF_RECUPE (RIFRECU) VALUES ('R13');
INSERT INTO RIF_SOGGETTI0001 (RIFTIPOSOGG, RIFSOGGETTO, RIFDENOMI, RIFSOGGINDI, RIFSOGGCAP, RIFSOGGCITTA, RIFSOGGPROV, RIFSOGGCODFIS, RIFSOGGPIVA, RIFISCRALBO, RIFINUNALBO, RIFORICOD, RIFPROV_ISTAT, RIFCOM_ISTAT, RIFESTERO, RIFISOEST) VALUES
 ('P', 1, 'Demo Rifiuti Srl', 'Via Roma 1', '20100', 'Milano', 'MI', '12345678901', '12345678901', '', '', 0, 15, 146, 'N', ''),
 ('P', 2, 'Officina Bianchi Snc', 'Via Torino 5', '20123', 'Milano', 'MI', '22233344455', '22233344455', '', '', 1, 15, 146, 'N', ''),
 ('T', 1, 'Trasporti Veloci Srl', 'Via Mare 3', '20100', 'Milano', 'MI', '11122233344', '11122233344', 'MI/123456', 'MI/123456', 0, 15, 146, 'N', ''),
 ('I', 1, 'Intermedia Uno Srl', 'Via A 1', '20100', 'Milano', 'MI', '30000000001', '30000000001', 'MI/300001', '', 0, 15, 146, 'N', ''),
 ('I', 2, 'Intermedia Due Srl', 'Via B 2', '20100', 'Milano', 'MI', '30000000002', '30000000002', 'MI/300002', '', 0, 15, 146, 'N', ''),
 ('I', 3, 'Intermedia Tre Srl', 'Via C 3', '20100', 'Milano', 'MI', '30000000003', '30000000003', 'MI/300003', '', 0, 15, 146, 'N', ''),
 ('I', 4, 'Intermedia Quattro Srl', 'Via D 4', '20100', 'Milano', 'MI', '30000000004', '30000000004', 'MI/300004', '', 0, 15, 146, 'N', '');
INSERT INTO RIF_SOGGETTI_UBIC0001 (RIFTIPOSOGG, RIFSOGGETTO, CPROWNUM, INDI, CITTA, CAP, PROV, ISTAT_PROV, ISTAT_COMU, DESUBI, RIFESTERO_U, RIFISOEST_U) VALUES
 ('P', 2, 1, 'Via Torino 5', 'Milano', '20123', 'MI', 15, 146, 'Officina', 'N', '');
INSERT INTO RIF_DESTI0001 (RIFDEST, RIFDESDEST, RIFCFSOG, RIFISTAT_PR, RIFISTAT_COM, RIFVIA, RIVCIVICO, RIFCAP, RIFINUNALBO, RIFESTERO, RIFDEST_PIVA) VALUES
 (1, 'Impianto Recupero Spa', '55566677788', 108, 33, 'Via Lecco', '20', '20900', 'MB/555666', 'N', '55566677788');
INSERT INTO RIF_DESTIN_IMP0001 (RDI_CODDEST, CPROWNUM, RDI_INDIR, RDI_CAP, RDI_istat_COM, RDI_istat_PROV, RDI_AUT_NR, RDIAUTO) VALUES (1, 1, 'Via Lecco 20', '20900', 33, 108, 'AUT-2024-15', 'AIA');
INSERT INTO RIF_TIPODEST0001 (RIFTIPO, RIFNOTA) VALUES ('AIA', 'Autorizzazione integrata ambientale');
INSERT INTO Dipendenti0001 (IdDip, NOMCOG) VALUES (1, 'Mario Rossi'), (2, 'Luca Verdi');
INSERT INTO Camion0001 (IdCamion, Targa, IdRimor) VALUES (1, 'AB123CD', 2), (2, 'XA456YZ', NULL);
INSERT INTO CHIAMATE0001 (ANNO, NPROGR, SOGGPRO, UBIVIA, UBICAP, UBICITTA, UBIPROV, INDICLI, CAPCLI, CITTACLI, PROVCLI, RAGSOCLI, CFISCLI, RIF_DEST, RIF_UBI, SOGGINTER, SOGGINTER2, SOGGINTER3, SOGGINTER4, Camion_ASS, Rimor_ASS, RENTRI_PDF_PAG3, RENTRI_PDF_COPIE) VALUES
 (2025, 1, 2, 'Via Torino 5', '20123', 'Milano', 'MI', 'Via Torino 5', '20123', 'Milano', 'MI', 'Officina Bianchi Snc', '22233344455', 1, 1, 1, 0, 0, 0, 1, 2, 'S', 'S');
INSERT INTO SERV_AGG_CHIA0001 (ANNO, NPROGR, CPROWNUM, RIFDESTINA, RIF_SMAL, RIF_RECU, RIF_CER, RIFSTATOFIS, RIF_PERI, RENTRI_PROV) VALUES (2025, 1, 1, 'R', '', 'R13', '150101', 1, '', 'S');
INSERT INTO CHIAMATE_SQUADRA0001 (Anno, NPROGR, CPROWNUM, DIPID) VALUES (2025, 1, 1, 1);
INSERT INTO INTERVENTI0001 (ANNO, NPREV, CPROWNUM, SOGGPRO, UBIVIA, UBICAP, UBICITTA, UBIPROV, INDICLI, CAPCLI, CITTACLI, PROVCLI, RAGSOCLI, CFISCLI, RIF_DEST, RIF_UBI, SOGGINTER, SOGGINTER2, SOGGINTER3, SOGGINTER4,
  RIFDESTINA, RIF_SMAL, RIF_RECU, RIF_CER, RIFSTATOFIS, RIF_PERI, RENTRI_PROV, IDCamion, IdRimor) VALUES
 (2025, 1, 1, 0, '', '', '', '', 'Via Po 9', '20100', 'Milano', 'MI', 'Condominio Aurora', '80000000001', 1, 1, 0, 0, 0, 0, 'R', '', 'R13', '150102', 3, 'HP4', 'S', 1, 2);
INSERT INTO INTERVENTI_SQUADRA0001 (Anno, NUMINT, CPROWNUM, DIPID) VALUES (2025, 1, 1, 2);
INSERT INTO RIFI_SQUADRA0001 (ELE_ANNO, ELE_SERIE, ELE_NUMMOV, CPROWNUM, DIPID) VALUES (2025, 1, 2, 1, 1);
UPDATE RIF_MOVIM0001 SET RIFINTERM = 1, RIFINTERM2 = 2, RIFINTERM3 = 3, RIFINTERM4 = 4, RIF_DESTIN_IMPRIGA = 1,
  I_DENO = 'Intermedia Uno Srl', I_COFI = '30000000001', I_ALBO = 'MI/300001', I_DENO2 = 'Intermedia Due Srl', I_COFI2 = '30000000002', I_ALBO2 = 'MI/300002',
  I_DENO3 = 'Intermedia Tre Srl', I_COFI3 = '30000000003', I_ALBO3 = 'MI/300003', I_DENO4 = 'Intermedia Quattro Srl', I_COFI4 = '30000000004', I_ALBO4 = 'MI/300004', DETENTORE = 'N', TRASP_DATA = '2025-01-20', TRASP_ORA = 830, TG_MEZZO = 'AB123CD', TG_RIMOR = 'XA456YZ', FORM_DATAMOV = '2025-01-20'
  WHERE RIF_ANNO = 2025 AND RIFSERIE = 1 AND RIFNUMMOV = 2;
-- A FIR vidimated on the registry for movement 2025/1/2, with its scanned paper copy (the start
-- script writes the file into the PDF folder).
INSERT INTO RENTRIFIR_GENERATI0001 (Seriale, IDFIR, Progressivo, DataRichiesta, DenominazioneSoggetto, CodiceFiscaleSoggetto, cciaaNome, AnnoMovimento, SerieMovimento, NumeroMovimento, Annullato, ScanPDF) VALUES
 ('PQRST 000001 AB', 'PQRST', 1, '2025-01-20 08:00:00', 'Demo Rifiuti Srl', '12345678901', 'MILANO', 2025, 1, 2, 'N', 'scan_PQRST_000001.pdf');
