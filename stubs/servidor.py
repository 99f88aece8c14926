#!/usr/bin/env python3
"""Stand-in: os webservices do eSocial (envio e consulta de lotes) e do REINF (recepção síncrona).

Um servidor TLS na porta 443, com o certificado de servidor que stubs/rede emite pela AC de
teste, que exige certificado de cliente dessa AC. Faz o trabalho dos serviços sobre o que
recebe: numera e guarda os lotes do eSocial (produção e produção restrita à parte), processa
seus eventos na consulta (assinado: recibo; sem assinatura: recusa) e responde cada evento do
lote do REINF com um evtTotal.
Uso: servidor.py PASTA (a pasta com ac.crt, servidor.crt e servidor.key).
"""
import base64, datetime, hashlib, itertools, ssl, sys, threading
import xml.etree.ElementTree as ET
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from xml.sax.saxutils import escape

SOAP = "http://schemas.xmlsoap.org/soap/envelope/"
NS_ENVIO = "http://www.esocial.gov.br/servicos/empregador/lote/eventos/envio/v1_1_0"
NS_CONSULTA = "http://www.esocial.gov.br/servicos/empregador/lote/eventos/envio/consulta/retornoProcessamento/v1_1_0"
NS_REINF = "http://sped.fazenda.gov.br/"
RET_ENVIO = "http://www.esocial.gov.br/schema/lote/eventos/envio/retornoEnvio/v1_1_0"
RET_CONSULTA = "http://www.esocial.gov.br/schema/lote/eventos/envio/retornoProcessamento/v1_3_0"
RET_EVENTO = "http://www.esocial.gov.br/schema/evt/retornoEvento/v1_2_1"
RET_REINF = "http://www.reinf.esocial.gov.br/schemas/retornoLoteEventos/v1_05_01"
TOTAL_REINF = "http://www.reinf.esocial.gov.br/schemas/evtTotal/v1_05_01"
VERSAO = "1.0.0-stub"
EVENTOS_REINF = {"evtInfoContribuinte": "R-1000", "evtTabProcesso": "R-1070", "evtTomadorServicos": "R-2010",
                 "evtPrestadorServicos": "R-2020", "evtRecursoRecebidoAssociacao": "R-2030",
                 "evtRecursoRepassadoAssociacao": "R-2040", "evtInfoProdRural": "R-2050", "evtInfoCPRB": "R-2060",
                 "evtReabreEvPer": "R-2098", "evtFechamento": "R-2099", "evtEspDesportivo": "R-3010",
                 "evtExclusao": "R-9000"}

lotes = {}  # (ambiente, protocolo) -> (dhRecepcao, [(Id, assinado, hash)]); cada ambiente guarda os seus
numero = itertools.count(1)
trava = threading.Lock()


def local(elemento):
    return elemento.tag.rsplit("}", 1)[-1]


def procura(raiz, nome):
    return [e for e in raiz.iter() if local(e) == nome]


def agora():
    return datetime.datetime.now().replace(microsecond=0).isoformat()


def resumo(elemento):
    return base64.b64encode(hashlib.sha256(ET.tostring(elemento)).digest()).decode()


def assinado(elemento):
    return bool(procura(elemento, "Signature"))


def campos(**valores):
    return "".join("<%s>%s</%s>" % (k, escape(str(v)), k) for k, v in valores.items())


def status_esocial(codigo, descricao, ocorrencia=None):
    xml = "<status>" + campos(cdResposta=codigo, descResposta=descricao)
    if ocorrencia:
        xml += "<ocorrencias><ocorrencia>" + campos(tipo=1, codigo=codigo, descricao=ocorrencia, localizacao="") + "</ocorrencia></ocorrencias>"
    return xml + "</status>"


def enviar(corpo, ambiente):
    """Recebe um lote do eSocial: numera e guarda os eventos, ou recusa o lote."""
    lote = procura(corpo, "envioLoteEventos")
    if not lote:
        status = status_esocial(401, "Lote Incorreto - Erro preenchimento.", "O lote não contém envioLoteEventos.")
    elif not procura(lote[0], "ideEmpregador") or not procura(lote[0], "ideTransmissor"):
        status = status_esocial(402, "Lote Incorreto - Schema Inválido.", "Faltam ideEmpregador ou ideTransmissor.")
    elif not procura(lote[0], "evento"):
        status = status_esocial(405, "Lote Incorreto - Lote sem eventos.", "O lote não contém eventos.")
    else:
        eventos = []
        for evento in procura(lote[0], "evento"):
            filhos = list(evento)
            eventos.append((evento.get("Id", ""), bool(filhos) and assinado(filhos[0]), resumo(filhos[0]) if filhos else ""))
        dh = agora()
        with trava:
            protocolo = "1.2.%s.%019d" % (datetime.date.today().strftime("%Y%m"), next(numero))
            lotes[ambiente, protocolo] = (dh, eventos)
        dados = "<dadosRecepcaoLote>" + campos(dhRecepcao=dh, versaoAplicativoRecepcao=VERSAO, protocoloEnvio=protocolo) + "</dadosRecepcaoLote>"
        status = status_esocial(201, "Lote Recebido com Sucesso.") + dados
    return '<eSocial xmlns="%s"><retornoEnvioLoteEventos>%s</retornoEnvioLoteEventos></eSocial>' % (RET_ENVIO, status)


def consultar(corpo, ambiente):
    """Processa os eventos de um lote guardado: recibo para o assinado, recusa para o que não é."""
    protocolo = "".join(e.text or "" for e in procura(corpo, "protocoloEnvio")).strip()
    with trava:
        lote = lotes.get((ambiente, protocolo))
    if lote is None:
        conteudo = status_esocial(501, "Solicitação de consulta incorreta - Protocolo não encontrado.", "Protocolo %s desconhecido." % protocolo)
    else:
        dh, eventos = lote
        conteudo = status_esocial(201, "Lote processado com sucesso.")
        conteudo += "<dadosRecepcaoLote>" + campos(dhRecepcao=dh, versaoAplicativoRecepcao=VERSAO, protocoloEnvio=protocolo) + "</dadosRecepcaoLote><retornoEventos>"
        for Id, ok, hash_ in eventos:
            if ok:
                processamento = campos(cdResposta=201, descResposta="Sucesso.", versaoAppProcessamento=VERSAO, dhProcessamento=agora())
                recibo = "<recibo>" + campos(nrRecibo="1.1.%019d" % next(numero), hash=hash_) + "</recibo>"
            else:
                processamento = campos(cdResposta=401, descResposta="Evento recusado.", versaoAppProcessamento=VERSAO, dhProcessamento=agora())
                processamento += "<ocorrencias><ocorrencia>" + campos(tipo=1, codigo=142, descricao="O evento não está assinado.", localizacao="/eSocial/Signature") + "</ocorrencia></ocorrencias>"
                recibo = ""
            conteudo += ('<evento Id="%s"><retornoEvento><eSocial xmlns="%s"><retornoEvento Id="%s"><processamento>%s</processamento>%s</retornoEvento></eSocial></retornoEvento></evento>'
                         % (escape(Id), RET_EVENTO, escape(Id), processamento, recibo))
        conteudo += "</retornoEventos>"
    return '<eSocial xmlns="%s"><retornoProcessamentoLoteEventos>%s</retornoProcessamentoLoteEventos></eSocial>' % (RET_CONSULTA, conteudo)


def ocorrencia_reinf(codigo, descricao, local_):
    return "<regOcorrs>" + campos(tpOcorr=1, localErroAviso=local_, codResp=codigo, dscResp=descricao) + "</regOcorrs>"


def receber_reinf(corpo, ambiente):
    """Recebe um lote do REINF e devolve, para cada evento, o totalizador com sua situação."""
    eventos = [e for e in procura(corpo, "evento") if e.get("id") is not None]
    retornos, erro = "", not eventos
    for evento in eventos:
        reinf = list(evento)[0] if len(evento) else None
        proprio = next((f for f in (reinf if reinf is not None else []) if local(f) != "Signature"), None)
        schema = reinf.tag[1:].split("}")[0].split("/")[-2] if reinf is not None and reinf.tag.startswith("{") else ""
        ok = proprio is not None and assinado(reinf)
        erro = erro or not ok
        dh, n = agora(), next(numero)
        if ok:
            status = campos(cdRetorno=0, descRetorno="SUCESSO")
            total = "<infoTotal>" + campos(nrRecArqBase="%d-%s-%s-%d" % (n, EVENTOS_REINF.get(schema, ""), datetime.date.today().strftime("%Y%m"), n)) + "</infoTotal>"
        else:
            status = campos(cdRetorno=1, descRetorno="ERRO") + ocorrencia_reinf("MS0030", "O evento não está assinado.", "/Reinf/Signature")
            total = ""
        info = campos(nrProtEntr="" if not ok else "2.%019d" % n, dhProcess=dh, tpEv=EVENTOS_REINF.get(schema, schema),
                      idEv=proprio.get("id", "") if proprio is not None else "", hash=resumo(reinf) if reinf is not None else "")
        retornos += ('<evento id="%s"><Reinf xmlns="%s"><evtTotal id="ID%019d"><ideRecRetorno><ideStatus>%s</ideStatus></ideRecRetorno><infoRecEv>%s</infoRecEv>%s</evtTotal></Reinf></evento>'
                     % (escape(evento.get("id")), TOTAL_REINF, n, status, info, total))
    status = campos(cdStatus=1 if erro else 0, descRetorno="ERRO" if erro else "SUCESSO")
    if not eventos:
        status += ocorrencia_reinf("MS0001", "O lote não contém eventos.", "/Reinf/loteEventos")
    return '<Reinf xmlns="%s"><retornoLoteEventos><status>%s</status><retornoEventos>%s</retornoEventos></retornoLoteEventos></Reinf>' % (RET_REINF, status, retornos)


OPERACOES = {"EnviarLoteEventos": (NS_ENVIO, enviar), "ConsultarLoteEventos": (NS_CONSULTA, consultar),
             "ReceberLoteEventos": (NS_REINF, receber_reinf)}


class Servico(BaseHTTPRequestHandler):
    protocol_version = "HTTP/1.1"
    # Uma conexão parada não prende a sua linha de execução para sempre; o cliente .NET larga as
    # suas ociosas antes (100 s), então não chega a reusar uma que o servidor fechou.
    timeout = 300

    def do_POST(self):
        dados = self.rfile.read(int(self.headers.get("Content-Length", 0)))
        try:
            corpo = next(e for e in ET.fromstring(dados).iter() if local(e) == "Body")
            operacao = local(list(corpo)[0])
            ns, trata = OPERACOES[operacao]
            ambiente = "restrita" if "producaorestrita" in self.headers.get("Host", "") else "producao"
            xml = ('<s:Envelope xmlns:s="%s"><s:Body><%sResponse xmlns="%s"><%sResult>%s</%sResult></%sResponse></s:Body></s:Envelope>'
                   % (SOAP, operacao, ns, operacao, trata(corpo, ambiente), operacao, operacao))
            codigo = 200
        except (ET.ParseError, StopIteration, IndexError, KeyError) as erro:
            xml = ('<s:Envelope xmlns:s="%s"><s:Body><s:Fault><faultcode>s:Client</faultcode><faultstring>%s</faultstring></s:Fault></s:Body></s:Envelope>'
                   % (SOAP, escape("Requisição inválida: %r" % erro)))
            codigo = 500
        resposta = xml.encode("utf-8")
        self.send_response(codigo)
        self.send_header("Content-Type", "text/xml; charset=utf-8")
        self.send_header("Content-Length", str(len(resposta)))
        self.end_headers()
        self.wfile.write(resposta)

    def log_message(self, formato, *args):
        pass


if __name__ == "__main__":
    pasta = sys.argv[1]
    contexto = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
    contexto.load_cert_chain(pasta + "/servidor.crt", pasta + "/servidor.key")
    contexto.load_verify_locations(pasta + "/ac.crt")
    contexto.verify_mode = ssl.CERT_REQUIRED
    servidor = ThreadingHTTPServer(("0.0.0.0", 443), Servico)
    # O aperto de mão TLS fica para a linha de execução de cada conexão: um cliente que
    # conecta e não fala não trava o accept dos outros.
    servidor.socket = contexto.wrap_socket(servidor.socket, server_side=True, do_handshake_on_connect=False)
    servidor.serve_forever()
