// Tests of testLib's jobs through edge-js against the terminal stand-in.
const test = require('node:test');
const assert = require('node:assert');
const { spawn } = require('child_process');
const { once } = require('events');
const fs = require('fs');
const net = require('net');
const os = require('os');
const path = require('path');
const job = require('./example');

const folder = fs.mkdtempSync(path.join(os.tmpdir(), 'terminal-'));
test.after(() => fs.rmSync(folder, { recursive: true }));

async function freePort() {
  const server = net.createServer().listen(0, '127.0.0.1');
  await once(server, 'listening');
  const { port } = server.address();
  server.close();
  return String(port);
}

// starts the terminal stand-in on these records, in a process of its own: a job blocks this one
async function terminal(t, records) {
  const file = path.join(folder, t.name);
  fs.writeFileSync(file, records.map(fields => fields.join('\t') + '\n').join(''));
  const Port = await freePort();
  const device = spawn(process.execPath, [path.join(__dirname, '../../stubs/device.js'), Port, file]);
  t.after(() => device.kill());
  await once(device.stdout, 'data');
  return { IP: '127.0.0.1', Port };
}

const records = [
  ['7', '1', '0', '2026-01-05', '08:03:00', '0'],
  ['12', '15', '1', '2026-12-10', '17:45:30', '4'],
  ['7', 'Anna', '1234', '0', 'true'],
  ['12', 'Boris', '', '14', 'false']
];

test('Connect_Net connects to the terminal', async t => {
  assert.strictEqual(job('Connect_Net')(await terminal(t, records), true), '1');
});

test('GetGeneralLogData reads the attendance records', async t => {
  assert.deepStrictEqual(job('GetGeneralLogData')(await terminal(t, records), true), [
    { sdwEnrollNumber: '7', idwVerifyMode: '1', idwInOutMode: '0', date: '2026-1-5 8:3:0', idwWorkcode: '0' },
    { sdwEnrollNumber: '12', idwVerifyMode: '15', idwInOutMode: '1', date: '2026-12-10 17:45:30', idwWorkcode: '4' }
  ]);
});

test('GetAllUserInfo reads the users', async t => {
  assert.deepStrictEqual(job('GetAllUserInfo')(await terminal(t, records), true), [
    { sEnrollNumber: '7', sName: 'Anna', sPassword: '1234', iPrivilege: '0', bEnabled: 'True' },
    { sEnrollNumber: '12', sName: 'Boris', sPassword: '', iPrivilege: '14', bEnabled: 'False' }
  ]);
});

test('GetGeneralLogData from a terminal with no attendance records', async t => {
  assert.deepStrictEqual(job('GetGeneralLogData')(await terminal(t, records.slice(2)), true),
    ['No data from terminal returns!Error']);
});

test('an unreachable terminal gives the error code of its connection', async () => {
  const input = { IP: '127.0.0.1', Port: await freePort() };
  assert.match(job('Connect_Net')(input, true), /^Unable to connect the device,ErrorCode=[1-9]\d*$/);
  for (const methodName of ['GetGeneralLogData', 'GetAllUserInfo']) {
    assert.match(job(methodName)(input, true)[0], /^Reading data from terminal failed,ErrorCode: [1-9]\d*Error$/);
  }
});
