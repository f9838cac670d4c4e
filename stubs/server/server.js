// Stand-in for the program's REST backend, which cannot be had here. Plain Node.js on
// localhost (PORT, default 5050): the routes the client calls, state in memory, its data from
// data.json beside it. Replies are {IsSuccess, OutputMessage, Data}; each request is logged.
// Storage SAS tokens are made for the Azure blob service emulator (Azurite, BLOB_PORT 10000).
'use strict';
const http = require('http');
const fs = require('fs');
const path = require('path');
const crypto = require('crypto');
const querystring = require('querystring');
const { BlobServiceClient, StorageSharedKeyCredential, generateBlobSASQueryParameters,
  ContainerSASPermissions } = require('@azure/storage-blob');

const PORT = Number(process.env.PORT || 5050);
const data = JSON.parse(fs.readFileSync(path.join(__dirname, 'data.json'), 'utf8'));

// The emulator's development account (its documented name and key).
const ACCOUNT = 'devstoreaccount1';
const credential = new StorageSharedKeyCredential(ACCOUNT,
  'Eby8vdM02xNOcqFlqUwJPLlmEtlCDXJ1OUzFT50uSRZ6IFsuFq2UVErCz4I6tq/K1SZFPTOtr/KBHBeksoGMGw==');
const blobService = new BlobServiceClient(
  'http://127.0.0.1:' + (process.env.BLOB_PORT || 10000) + '/' + ACCOUNT, credential);
const containers = { CoreStorageAccount: ACCOUNT, CoreContainerName: 'core',
  SchoolStorageAccount: ACCOUNT, SchoolContainerName: 'school' };

// SAS tokens travel encrypted as the client's SymmetricEncryptUtility expects: TripleDES (CBC,
// PKCS7) with the S_KEY and S_IV of the program's App.config, base64.
const appConfig = fs.readFileSync(path.join(__dirname, '..', '..', 'src', 'App.config'), 'utf8');
const setting = (key) => Buffer.from(appConfig.match(new RegExp('key="' + key + '" value="([^"]+)"'))[1], 'base64');
function encrypt(text) {
  const cipher = crypto.createCipheriv('des-ede3-cbc', setting('S_KEY'), setting('S_IV'));
  return Buffer.concat([cipher.update(text, 'utf8'), cipher.final()]).toString('base64');
}

function containerSas(containerName, permissions) {
  return generateBlobSASQueryParameters({ containerName, version: '2018-03-28',
    permissions: ContainerSASPermissions.parse(permissions),
    startsOn: new Date(Date.now() - 5 * 60000), expiresOn: new Date(Date.now() + 3600000) }, credential).toString();
}

// token -> student; every token handed out stays valid for its student
const tokens = new Map([[data.student.Token, data.student]]);
const explainLogs = new Map();
let lastLogId = 0;
const sysLogCounts = new Map();

const ok = (d) => ({ IsSuccess: true, OutputMessage: '', Data: d });
const fail = (message) => ({ IsSuccess: false, OutputMessage: message, Data: null });

// student routes need a known token; the others answer anyone
const STUDENT_ROUTE = /^api\/v1\/(studentspace|storage|syslog)\//;

const routes = [
  ['GET', /^api\/v1\/test\/testapi$/, () => ok('ok')],
  ['GET', /^api\/v1\/studentspace\/student\/newtask$/, (c) =>
    ok({ NewAssignment: c.student.NewAssignment, NewCorrect: c.student.NewCorrect })],
  ['POST', /^api\/v1\/studentspace\/explain\/log\/create$/, (c) => {
    const id = String(++lastLogId);
    const f = c.form;
    explainLogs.set(id, { ID: id, StudentID: c.student.ID, ExplainID: f.ExplainID, QuestionID: f.QuestionID,
      QuestionType: Number(f.QuestionType), ClassID: f.ClassID, Model: Number(f.Model),
      Seconds: 0, Ended: false, last: Date.now() });
    console.log('explain log %s created: %j', id, f);
    return ok(id);
  }],
  ['GET', /^api\/v1\/studentspace\/explain\/log\/([^/]+)\/(time|end)$/, (c) => {
    const log = explainLogs.get(c.match[1]);
    if (!log || log.StudentID !== c.student.ID) return fail('讲解日志不存在');
    const now = Date.now();
    log.Seconds += Math.round((now - log.last) / 1000);
    log.last = now;
    if (c.match[2] === 'end') log.Ended = true;
    console.log('explain log %s: %d s watched%s', log.ID, log.Seconds, log.Ended ? ', ended' : '');
    return ok(String(log.Seconds));
  }],
  ['GET', /^api\/v1\/syslog\/(scanlog|ocrlog)\/4$/, (c) => {
    const key = c.student.ID + '/' + c.match[1];
    sysLogCounts.set(key, (sysLogCounts.get(key) || 0) + 1);
    return ok(String(sysLogCounts.get(key)));
  }],
  ['GET', /^api\/v1\/studentspace\/student\/classes$/, (c) => ok(c.student.Classes)],
  ['GET', /^api\/v1\/storage\/container$/, () => ok(containers)],
  ['GET', /^api\/v1\/storage\/school\/sas$/, () => ok(encrypt(containerSas(containers.SchoolContainerName, 'racwdl')))],
  ['GET', /^api\/v1\/storage\/core\/sas$/, () => ok(encrypt(containerSas(containers.CoreContainerName, 'rl')))],
  ['GET', /^api\/v1\/media\/([^/]+)\/url$/, (c) => {
    const file = data.media[c.match[1]];
    return file ? ok('http://localhost:' + PORT + '/media/' + file) : fail('视频不存在');
  }],
  ['GET', /^api\/v1\/dict\/version$/, () => ok(data.versions)],
  ['GET', /^api\/v1\/dict\/code_textbook\/([^/]+)\/(chapters|knowledges)$/, (c) => {
    const rows = data[c.match[2]][c.match[1]];
    return rows ? ok(rows) : fail('教材不存在');
  }],
  ['GET', /^api\/v1\/dict\/([a-z_]+)\/list$/, (c) => {
    const rows = data.dict[c.match[1]];
    return rows ? ok(rows) : fail('字典表不存在');
  }],
];

function send(res, status, body, headers) {
  const text = JSON.stringify(body);
  console.log('%s %s -> %d', res.req.method, res.req.url, status);
  res.writeHead(status, Object.assign({ 'Content-Type': 'application/json; charset=utf-8',
    'Content-Length': Buffer.byteLength(text) }, headers));
  res.end(text);
}

// ---- Update: the manifest the config file's Upgrade names (GET /update/update.xml) and the files it
// lists. a.zip holds the program's MELLETRA.cfg with the newer UPDATE_VERSION, made at start; the
// updater is the stand-in's build output, read on each request. `?UpVersion=` overrides the default
// UpVersion (the built updater's own file version) so a test can make the served updater newer.
const UPDATE_VERSION = '1.0.1.0';
const UP_VERSION = '1.0.0.0';
const UPDATE_URL = 'http://localhost:' + PORT + '/update/';
const programCfg = fs.readFileSync(path.join(__dirname, '..', '..', 'src', 'MELLETRA.cfg'), 'utf8');
const UP_APP = programCfg.match(/<UpApp>([^<]+)<\/UpApp>/)[1];
const updaterFile = path.join(__dirname, '..', 'Updater', 'bin', 'Debug', UP_APP);
const md5 = (buf) => crypto.createHash('md5').update(buf).digest('hex');

function crc32(buf) {
  let c = ~0;
  for (const b of buf) {
    c ^= b;
    for (let k = 0; k < 8; k++) c = (c >>> 1) ^ (0xEDB88320 & -(c & 1));
  }
  return ~c >>> 0;
}

// A zip archive of one stored (uncompressed) file: local header, data, central directory, end record.
function storedZip(name, body) {
  const n = Buffer.from(name);
  const local = Buffer.alloc(30);
  const central = Buffer.alloc(46);
  const end = Buffer.alloc(22);
  local.writeUInt32LE(0x04034b50, 0);
  central.writeUInt32LE(0x02014b50, 0);
  central.writeUInt16LE(20, 4);
  // version needed, flags, method, time, date (1980-01-01), crc, sizes, name length
  for (const [h, at] of [[local, 4], [central, 6]]) {
    h.writeUInt16LE(20, at);
    h.writeUInt16LE(33, at + 8);
    h.writeUInt32LE(crc32(body), at + 10);
    h.writeUInt32LE(body.length, at + 14);
    h.writeUInt32LE(body.length, at + 18);
    h.writeUInt16LE(n.length, at + 22);
  }
  end.writeUInt32LE(0x06054b50, 0);
  end.writeUInt16LE(1, 8);
  end.writeUInt16LE(1, 10);
  end.writeUInt32LE(central.length + n.length, 12);
  end.writeUInt32LE(local.length + n.length + body.length, 16);
  return Buffer.concat([local, n, body, central, n, end]);
}

const updateZip = storedZip('MELLETRA.cfg',
  Buffer.from(programCfg.replace(/<Version>[^<]*<\/Version>/, '<Version>' + UPDATE_VERSION + '</Version>')));

function sendUpdate(route, query, res) {
  let body;
  let type = 'application/octet-stream';
  if (route === 'update/update.xml') {
    const updater = fs.readFileSync(updaterFile);
    body = Buffer.from('<?xml version="1.0" encoding="utf-8"?>\n<Apps>\n  <App Id="melletra-net4">\n' +
      '    <Url>' + UPDATE_URL + 'a.zip</Url>\n    <Version>' + UPDATE_VERSION + '</Version>\n' +
      '    <MD5>' + md5(updateZip) + '</MD5>\n    <UpUrl>' + UPDATE_URL + UP_APP + '</UpUrl>\n' +
      '    <UpMD5>' + md5(updater) + '</UpMD5>\n    <UpVersion>' + (query.get('UpVersion') || UP_VERSION) + '</UpVersion>\n' +
      '  </App>\n</Apps>\n');
    type = 'text/xml; charset=utf-8';
  } else if (route === 'update/a.zip') {
    body = updateZip;
  } else if (route === 'update/' + UP_APP) {
    body = fs.readFileSync(updaterFile);
  } else {
    return send(res, 404, fail('文件不存在'));
  }
  console.log('GET /%s -> 200', route);
  res.writeHead(200, { 'Content-Type': type, 'Content-Length': body.length });
  res.end(body);
}
// ---- end of update

function readForm(req) {
  return new Promise((resolve) => {
    const chunks = [];
    req.on('data', (d) => chunks.push(d));
    req.on('end', () => resolve(querystring.parse(Buffer.concat(chunks).toString('utf8'))));
  });
}

const server = http.createServer(async (req, res) => {
  const url = new URL(req.url, 'http://localhost');
  const route = url.pathname.replace(/^\/+/, '');
  const student = tokens.get(req.headers.authorization);
  try {
    const media = route.match(/^media\/([\w.-]+)$/);
    if (media && fs.existsSync(path.join(__dirname, 'media', media[1]))) {
      console.log('%s %s -> 200', req.method, req.url);
      res.writeHead(200, { 'Content-Type': 'video/mp4' });
      return fs.createReadStream(path.join(__dirname, 'media', media[1])).pipe(res);
    }
    if (req.method === 'GET' && route.startsWith('update/')) return sendUpdate(route, url.searchParams, res);
    const found = routes.find(([m, re]) => m === req.method && re.test(route));
    if (!found) return send(res, 404, fail('接口不存在'));
    if (STUDENT_ROUTE.test(route) && !student) {
      return send(res, 401, fail('用户未登录或登录已过期'), { state: '1' });
    }
    const c = { match: route.match(found[1]), student, query: url.searchParams, form: {} };
    if (req.method === 'POST') c.form = await readForm(req);
    const body = await found[2](c);
    const headers = {};
    if (student) {
      const next = 'tok-' + student.ID + '-' + crypto.randomBytes(8).toString('hex');
      tokens.set(next, student);
      headers.Authorization = next;
    }
    send(res, 200, body, headers);
  } catch (e) {
    console.error(e);
    send(res, 500, fail(e.message));
  }
});

Promise.all([containers.CoreContainerName, containers.SchoolContainerName]
  .map((name) => blobService.getContainerClient(name).createIfNotExists()))
  .then(() => server.listen(PORT, '127.0.0.1', () => console.log('server stand-in on http://localhost:%d/', PORT)))
  .catch((e) => { console.error('blob service not reachable:', e.message); process.exit(1); });
