// Stand-in for a QuadaVel Pro device: not the device's software. It answers, on 127.0.0.1 only,
// the HTTP calls that InteractionAPIs and DeviceManage make (port 80, basic auth) and accepts
// the Socket.IO client of DeviceManage.SocketClient (port 8080). The registration code check is
// a licence check: this stand-in always refuses it. Start: node stubs/device/device.js (as root, for port 80).
const http = require('http');
const socketio = require('socket.io');

// The device's identity; its firmware is older than the bundled 6.3.30.267.
const device = { version: '6.3.20.100', region: 'CN', serial: 'QVP20260001', type: 'pro', subtype: 'standard' };
const mac = '00:1A:2B:3C:4D:5E';
const ssid = 'QuadaVel-Pro-4D5E';
const authorization = 'Basic ' + Buffer.from('QuadaVel:').toString('base64');

function send(res, status, body, headers) {
  res.writeHead(status, Object.assign({ 'Content-Type': 'application/json' }, headers));
  res.end(JSON.stringify(body));
}

// The names of the parts of a multipart/form-data body.
function partNames(req, body) {
  const boundary = /boundary=([^;]+)/.exec(req.headers['content-type'] || '');
  if (!boundary) return [];
  return body.toString('latin1').split('--' + boundary[1])
    .map(part => /^\r\nContent-Disposition: form-data; name="([^"]+)"/i.exec(part))
    .filter(Boolean).map(match => match[1]);
}

function upload(req, res, body, names) {
  const parts = partNames(req, body);
  if (names.every(name => parts.includes(name))) send(res, 200, { message: 'ok' });
  else send(res, 400, { message: 'missing part' });
}

function answer(req, res, body) {
  if (req.headers.authorization !== authorization) {
    return send(res, 401, { message: 'unauthorized' }, { 'WWW-Authenticate': 'Basic realm="QuadaVel"' });
  }
  const route = req.method + ' ' + req.url;
  if (route === 'GET /info') send(res, 200, device);
  else if (route === 'GET /mac') send(res, 200, { mac: mac });
  else if (route === 'GET /network') send(res, 200, { ssid: ssid });
  else if (route === 'POST /vh/reg' || route === 'POST /vh/register') send(res, 500, { message: 'registration code refused' });
  else if (route === 'POST /upgradepro') upload(req, res, body, ['files', 'digest']);
  else if (route === 'POST /vh/install') upload(req, res, body, ['vh']);
  else send(res, 404, { message: 'not found' });
}

const socketServer = http.createServer();
socketio(socketServer);
http.createServer((req, res) => {
  const chunks = [];
  req.on('data', chunk => chunks.push(chunk));
  req.on('end', () => answer(req, res, Buffer.concat(chunks)));
}).listen(80, '127.0.0.1', () => socketServer.listen(8080, '127.0.0.1', () => console.log('device ready')));
