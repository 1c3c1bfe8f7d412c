-- Demo rows: the plainest set with which each job runs once from the README.
-- {PDF} is replaced by the start script with the companies' PDF folder.
INSERT INTO Ditta (CODDIT, RAGDIT, INDIRIZZO, CAP, CITTA, PROVI, PIVA, CONS_EDOK_API, CONS_EDOK_AUTH, CONS_EDOK_USER, CONS_EDOK_PWD, CONS_EDOK_CUSTOMER_ID, CONS_EDOK_COMPANY_ID) VALUES
 ('0001', 'Demo Rifiuti Srl', 'Via Roma 1', '20100', 'Milano', 'MI', '12345678901', '', '', '', '', '', ''),
 ('0002', 'Demo Ecologia Spa', 'Via Po 2', '10100', 'Torino', 'TO', '10987654321', '', '', '', '', '', '');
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
