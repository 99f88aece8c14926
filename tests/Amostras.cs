/*
 * Builds the XML fixtures that the tests feed to the program: single eSocial and REINF events,
 * batch envelopes that wrap an event string, replies from the send, processing and REINF services,
 * and totalizer documents in two layouts each for S-5002 and S-5003. Everything is built by plain
 * string concatenation, so arguments are inserted unescaped and must already be valid XML text.
 */
namespace Testes
{
    /// <summary>
    /// Eventos, lotes e retornos usados pelos testes.
    /// </summary>
    static class Amostras
    {
        /// <summary>
        /// The event builders and the batch builders both use this id by default, so with the
        /// defaults the evento Id of a batch matches the Id of the event inside it.
        /// </summary>
        public const string IdEvento = "ID1123456780000002026121318000000001";

        /// <summary>
        /// Each parameter replaces one field. lcVersao becomes the last segment of the root
        /// namespace, lcNrInsc becomes the employer number, and a different lcId makes the event's
        /// Id differ from the batch's Id.
        /// </summary>
        public static string EventoS1000(string lcVersao = "v_S_01_02_00", string lcNrInsc = "12345678", string lcId = IdEvento, string lcIniValid = "2026-01")
        {
            return "<eSocial xmlns=\"http://www.esocial.gov.br/schema/evt/evtInfoEmpregador/" + lcVersao + "\"><evtInfoEmpregador Id=\"" + lcId + "\">" +
                "<ideEvento><tpAmb>2</tpAmb><procEmi>1</procEmi><verProc>1.0</verProc></ideEvento>" +
                "<ideEmpregador><tpInsc>1</tpInsc><nrInsc>" + lcNrInsc + "</nrInsc></ideEmpregador>" +
                "<infoEmpregador><inclusao><idePeriodo><iniValid>" + lcIniValid + "</iniValid></idePeriodo></inclusao></infoEmpregador></evtInfoEmpregador></eSocial>";
        }

        /// <summary>
        /// Only nrInsc can vary here. The root child is evtInfoContri with a lowercase id
        /// attribute, which is the signed tag that REINF's default schema table lists for event
        /// 1000.
        /// </summary>
        public static string EventoR1000(string lcNrInsc = "12345678")
        {
            return "<Reinf xmlns=\"http://www.reinf.esocial.gov.br/schemas/evtInfoContribuinte/v1_05_01\"><evtInfoContri id=\"" + IdEvento + "\">" +
                "<ideEvento><tpAmb>2</tpAmb><procEmi>1</procEmi><verProc>1.0</verProc></ideEvento>" +
                "<ideContri><tpInsc>1</tpInsc><nrInsc>" + lcNrInsc + "</nrInsc></ideContri>" +
                "<infoContri><inclusao><idePeriodo><iniValid>2026-01</iniValid></idePeriodo></inclusao></infoContri></evtInfoContri></Reinf>";
        }

        /// <summary>
        /// Wraps an event string that is already built. The evento Id is always IdEvento, whatever
        /// Id the inner event carries, and the employer and transmitter numbers are fixed.
        /// </summary>
        public static string LoteESocial(string lcEvento)
        {
            return "<eSocial xmlns=\"http://www.esocial.gov.br/schema/lote/eventos/envio/v1_1_1\"><envioLoteEventos grupo=\"1\">" +
                "<ideEmpregador><tpInsc>1</tpInsc><nrInsc>12345678</nrInsc></ideEmpregador>" +
                "<ideTransmissor><tpInsc>1</tpInsc><nrInsc>12345678000195</nrInsc></ideTransmissor>" +
                "<eventos><evento Id=\"" + IdEvento + "\">" + lcEvento + "</evento></eventos></envioLoteEventos></eSocial>";
        }

        /// <summary>
        /// The REINF batch has no employer or transmitter block: only loteEventos, one evento and a
        /// lowercase id.
        /// </summary>
        public static string LoteReinf(string lcEvento)
        {
            return "<Reinf xmlns=\"http://www.reinf.esocial.gov.br/schemas/envioLoteEventos/v1_05_01\"><loteEventos>" +
                "<evento id=\"" + IdEvento + "\">" + lcEvento + "</evento></loteEventos></Reinf>";
        }

        /// <summary>
        /// A send reply with cdResposta 201 inside status, one ocorrencia of tipo 2 nested in that
        /// status, and protocoloEnvio under dadosRecepcaoLote.
        /// </summary>
        public const string RetornoEnvio =
            "<eSocial xmlns=\"http://www.esocial.gov.br/schema/lote/eventos/envio/retornoEnvio/v1_1_0\"><retornoEnvioLoteEventos>" +
            "<status><cdResposta>201</cdResposta><descResposta>Lote Recebido com Sucesso.</descResposta>" +
            "<ocorrencias><ocorrencia><tipo>2</tipo><codigo>105</codigo><descricao>Aviso</descricao><localizacao>/eSocial</localizacao></ocorrencia></ocorrencias></status>" +
            "<dadosRecepcaoLote><dhRecepcao>2026-12-13T10:00:00</dhRecepcao><versaoAplicativoRecepcao>1.5</versaoAplicativoRecepcao>" +
            "<protocoloEnvio>1.2.202612.0000000000000000001</protocoloEnvio></dadosRecepcaoLote></retornoEnvioLoteEventos></eSocial>";

        /// <summary>
        /// A processing reply for one event. That event's retornoEvento nests a second eSocial root
        /// and a second retornoEvento, so a lookup by tag name alone finds two retornoEvento
        /// elements and two cdResposta 201.
        /// </summary>
        public const string RetornoProcessamento =
            "<eSocial xmlns=\"http://www.esocial.gov.br/schema/lote/eventos/envio/retornoProcessamento/v1_3_0\"><retornoProcessamentoLoteEventos>" +
            "<status><cdResposta>201</cdResposta><descResposta>Lote processado.</descResposta></status><retornoEventos>" +
            "<evento Id=\"ID1\"><retornoEvento><eSocial><retornoEvento Id=\"ID1\"><processamento><cdResposta>201</cdResposta>" +
            "<descResposta>Sucesso.</descResposta><versaoAppProcessamento>2.0</versaoAppProcessamento><dhProcessamento>2026-12-13T10:05:00</dhProcessamento>" +
            "<ocorrencias><ocorrencia><tipo>2</tipo><codigo>1007</codigo><descricao>Alerta</descricao><localizacao>/ideEvento</localizacao></ocorrencia></ocorrencias>" +
            "</processamento><recibo><nrRecibo>1.1.0000000000000000009</nrRecibo><hash>abc=</hash></recibo></retornoEvento></eSocial></retornoEvento></evento>" +
            "</retornoEventos></retornoProcessamentoLoteEventos></eSocial>";

        /// <summary>
        /// Traced through Retorno.RetornoRecepcao: cdStatus 1 and descRetorno ERRO come from
        /// status, since ideStatus has another name. It also reads ID9 from evtTotal, idEv ID1 and
        /// hash xyz= from infoRecEv, nrRecArqBase from infoTotal, and two occurrences: MS0030 with
        /// tpOcorr 1 and MS0042 with tpOcorr 2.
        /// </summary>
        public const string RetornoReinf =
            "<Reinf xmlns=\"http://www.reinf.esocial.gov.br/schemas/retornoLoteEventos/v1_05_01\"><retornoLoteEventos>" +
            "<status><cdStatus>1</cdStatus><descRetorno>ERRO</descRetorno></status><retornoEventos><evento id=\"ID1\">" +
            "<Reinf xmlns=\"http://www.reinf.esocial.gov.br/schemas/evtTotal/v1_05_01\"><evtTotal id=\"ID9\"><ideRecRetorno><ideStatus>" +
            "<cdRetorno>1</cdRetorno><descRetorno>ERRO</descRetorno>" +
            "<regOcorrs><tpOcorr>1</tpOcorr><localErroAviso>/Reinf/a</localErroAviso><codResp>MS0030</codResp><dscResp>Erro um</dscResp></regOcorrs>" +
            "<regOcorrs><tpOcorr>2</tpOcorr><localErroAviso>/Reinf/b</localErroAviso><codResp>MS0042</codResp><dscResp>Aviso dois</dscResp></regOcorrs>" +
            "</ideStatus></ideRecRetorno><infoRecEv><nrProtEntr>2.1</nrProtEntr><dhProcess>2026-12-13T10:00:00</dhProcess><tpEv>R-1000</tpEv>" +
            "<idEv>ID1</idEv><hash>xyz=</hash></infoRecEv><infoTotal><nrRecArqBase>1-R-1000-202612-1</nrRecArqBase></infoTotal>" +
            "</evtTotal></Reinf></evento></retornoEventos></retornoLoteEventos></Reinf>";

        /// <summary>
        /// An S-5001 totalizer wrapped in tot tipo="S5001" inside retornoEvento. Its one category
        /// has two infoBaseCS entries, ind13 0 with 1000.00 and ind13 1 with 500.00, plus one
        /// infoCpCalc and one calcTerc.
        /// </summary>
        public const string S5001 =
            "<eSocial><retornoEvento><tot tipo=\"S5001\"><eSocial><evtBasesTrab Id=\"ID1\"><ideTrabalhador><cpfTrab>11111111111</cpfTrab></ideTrabalhador>" +
            "<infoCpCalc><tpCR>108201</tpCR><vrCpSeg>100.00</vrCpSeg><vrDescSeg>90.00</vrDescSeg></infoCpCalc>" +
            "<infoCp><ideEstabLot><tpInsc>1</tpInsc><nrInsc>12345678000195</nrInsc><codLotacao>L1</codLotacao>" +
            "<infoCategIncid><matricula>M1</matricula><codCateg>101</codCateg><infoBaseCS><ind13>0</ind13><tpValor>11</tpValor><valor>1000.00</valor></infoBaseCS>" +
            "<infoBaseCS><ind13>1</ind13><tpValor>12</tpValor><valor>500.00</valor></infoBaseCS></infoCategIncid></ideEstabLot></infoCp>" +
            "<calcTerc><tpCR>1</tpCR><vrCsSegTerc>5.00</vrCsSegTerc><vrDescTerc>4.00</vrDescTerc></calcTerc></evtBasesTrab></eSocial></tot></retornoEvento></eSocial>";

        /// <summary>
        /// S-5002 in the layout with infoIrrf blocks. There are two blocks, codCateg 101 and 701,
        /// each with one base and one withheld amount (3000.00 and 150.00, then 500.00 and 20.00),
        /// so the totals across blocks are 3500.00 and 170.00.
        /// </summary>
        public const string S5002_2_5 =
            "<eSocial><tot tipo=\"S5002\"><eSocial><evtIrrfBenef><ideTrabalhador><cpfTrab>22222222222</cpfTrab>" +
            "<infoDep><vrDedDep>189.59</vrDedDep></infoDep></ideTrabalhador>" +
            "<infoIrrf><codCateg>101</codCateg><basesIrrf><tpValor>11</tpValor><valor>3000.00</valor></basesIrrf>" +
            "<irrf><tpCR>056107</tpCR><vrIrrfDesc>150.00</vrIrrfDesc></irrf></infoIrrf>" +
            "<infoIrrf><codCateg>701</codCateg><basesIrrf><tpValor>11</tpValor><valor>500.00</valor></basesIrrf>" +
            "<irrf><tpCR>058806</tpCR><vrIrrfDesc>20.00</vrIrrfDesc></irrf></infoIrrf></evtIrrfBenef></eSocial></tot></eSocial>";

        /// <summary>
        /// S-5002 in the other layout. The worker is cpfBenef, and the values come as infoIR
        /// entries inside one dmDev (tpInfoIR 11 with 3000.00, tpInfoIR 31 with 150.00) instead of
        /// basesIrrf and irrf.
        /// </summary>
        public const string S5002_VS1_0 =
            "<eSocial><tot tipo=\"S5002\"><eSocial><evtIrrfBenef><ideTrabalhador><cpfBenef>33333333333</cpfBenef>" +
            "<dmDev><perRef>2026-11</perRef><ideDmDev>D1</ideDmDev><tpPgto>1</tpPgto><dtPgto>2026-12-05</dtPgto><codCateg>101</codCateg>" +
            "<infoIR><tpInfoIR>11</tpInfoIR><valor>3000.00</valor></infoIR><infoIR><tpInfoIR>31</tpInfoIR><valor>150.00</valor></infoIR></dmDev>" +
            "</ideTrabalhador></evtIrrfBenef></eSocial></tot></eSocial>";

        /// <summary>
        /// S-5003 with two ideEstabLot blocks, L1 and L2. Their current bases are 1000.00 and
        /// 300.00 and their earlier-period bases are 200.00 and 50.00. Deposits are listed
        /// separately under infoDpsFGTS by matricula: 80.00 and 16.00 for M1, 24.00 and 4.00 for
        /// M2.
        /// </summary>
        public const string S5003_2_5 =
            "<eSocial><tot tipo=\"S5003\"><eSocial><evtBasesFGTS><ideTrabalhador><cpfTrab>44444444444</cpfTrab></ideTrabalhador>" +
            "<infoFGTS><ideEstabLot><codLotacao>L1</codLotacao><infoTrabFGTS><matricula>M1</matricula><codCateg>101</codCateg>" +
            "<infoBaseFGTS><basePerApur><tpValor>11</tpValor><remFGTS>1000.00</remFGTS></basePerApur>" +
            "<infoBasePerAntE><perRef>2026-10</perRef><basePerAntE><tpValorE>12</tpValorE><remFGTSE>200.00</remFGTSE></basePerAntE></infoBasePerAntE>" +
            "</infoBaseFGTS></infoTrabFGTS></ideEstabLot>" +
            "<ideEstabLot><codLotacao>L2</codLotacao><infoTrabFGTS><matricula>M2</matricula><codCateg>721</codCateg>" +
            "<infoBaseFGTS><basePerApur><tpValor>11</tpValor><remFGTS>300.00</remFGTS></basePerApur>" +
            "<infoBasePerAntE><perRef>2026-08</perRef><basePerAntE><tpValorE>12</tpValorE><remFGTSE>50.00</remFGTSE></basePerAntE></infoBasePerAntE>" +
            "</infoBaseFGTS></infoTrabFGTS></ideEstabLot><infoDpsFGTS><infoTrabDps><matricula>M1</matricula><codCateg>101</codCateg>" +
            "<dpsPerApur><tpDps>51</tpDps><dpsFGTS>80.00</dpsFGTS></dpsPerApur>" +
            "<infoDpsPerAntE><perRef>2026-09</perRef><dpsPerAntE><tpDpsE>52</tpDpsE><dpsFGTSE>16.00</dpsFGTSE></dpsPerAntE></infoDpsPerAntE></infoTrabDps>" +
            "<infoTrabDps><matricula>M2</matricula><codCateg>721</codCateg><dpsPerApur><tpDps>51</tpDps><dpsFGTS>24.00</dpsFGTS></dpsPerApur>" +
            "<infoDpsPerAntE><perRef>2026-07</perRef><dpsPerAntE><tpDpsE>52</tpDpsE><dpsFGTSE>4.00</dpsFGTSE></dpsPerAntE></infoDpsPerAntE>" +
            "</infoTrabDps></infoDpsFGTS></infoFGTS></evtBasesFGTS></eSocial></tot></eSocial>";

        /// <summary>
        /// S-5003 in the other layout. One establishment, identified by tpInsc and nrInsc, contains
        /// ideLotacao, and each deposit sits beside its base in the same basePerApur or
        /// basePerAntE, so there is no infoDpsFGTS.
        /// </summary>
        public const string S5003_VS1_0 =
            "<eSocial><tot tipo=\"S5003\"><eSocial><evtBasesFGTS><ideTrabalhador><cpfTrab>55555555555</cpfTrab></ideTrabalhador>" +
            "<infoFGTS><dtVenc>2026-12-07</dtVenc><ideEstab><tpInsc>1</tpInsc><nrInsc>12345678000195</nrInsc><ideLotacao><codLotacao>L1</codLotacao>" +
            "<infoTrabFGTS><matricula>M1</matricula><codCateg>101</codCateg><infoBasePerApur>" +
            "<basePerApur><tpValor>11</tpValor><remFGTS>1000.00</remFGTS><dpsFGTS>80.00</dpsFGTS></basePerApur></infoBasePerApur>" +
            "<infoBasePerAntE><perRef>2026-10</perRef><basePerAntE><tpValorE>12</tpValorE><remFGTSE>200.00</remFGTSE><dpsFGTSE>16.00</dpsFGTSE></basePerAntE></infoBasePerAntE>" +
            "</infoTrabFGTS></ideLotacao></ideEstab></infoFGTS></evtBasesFGTS></eSocial></tot></eSocial>";
    }
}
