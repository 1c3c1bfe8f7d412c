-- Demo rows: the plainest set with which each job runs once from the README.
-- {PDF} is replaced by the start script with the companies' PDF folder.
INSERT INTO Ditta (CODDIT, RAGDIT, INDIRIZZO, CAP, CITTA, PROVI, PIVA, CONS_EDOK_API, CONS_EDOK_AUTH, CONS_EDOK_USER, CONS_EDOK_PWD, CONS_EDOK_CUSTOMER_ID, CONS_EDOK_COMPANY_ID) VALUES
 ('0001', 'Demo Rifiuti Srl', 'Via Roma 1', '20100', 'Milano', 'MI', '12345678901', '', '', '', '', '', ''),
 ('0002', 'Demo Ecologia Spa', 'Via Po 2', '10100', 'Torino', 'TO', '10987654321', '', '', '', '', '', '');
INSERT INTO DITTA_RIFI (CODDIT, RENTRI_NUM_ISCR, RENTRI_PATH_PDF, RENTRI_PASSWORD, RENTRI_PATH_P12, RIF_ALBO, RIF_TRASPABI, RENTRI_DEMO, RENTRI_API_VER, RENTRI_INVIO, RENTRI_ORDMOV) VALUES
 ('0001', 'OP0000000001', '{PDF}0001/', 'demo0001', '12345678901.P12', 'MI/000001', 1, 'S', 'v1.0', 'N', 'N'),
 ('0002', 'OP0000000002', '{PDF}0002/', 'demo0002', '10987654321.P12', 'TO/000002', 1, 'S', 'v1.0', 'N', 'N');
