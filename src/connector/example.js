// The connector's start: prints the result of each of testLib's jobs as JSON.
// Usage: node example.js IP PORT
const edge = require('edge-js');
const path = require('path');

const job = methodName => edge.func({
  assemblyFile: path.join(__dirname, 'testLib/bin/Debug/net48/testLib.dll'),
  typeName: 'TestLibrary.Startup',
  methodName
});
module.exports = job;

if (require.main === module) {
  const input = { IP: process.argv[2], Port: process.argv[3] };
  for (const methodName of ['Connect_Net', 'GetGeneralLogData', 'GetAllUserInfo']) {
    console.log(methodName, JSON.stringify(job(methodName)(input, true)));
  }
}
