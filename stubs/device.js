// Stand-in for the attendance terminal: listens on 127.0.0.1 and sends each connection
// the records of a text file, one a line, tab-separated (see device.txt).
// Usage: node device.js PORT FILE
const fs = require('fs');
const net = require('net');
const [port, file] = process.argv.slice(2);
net.createServer(socket => socket.end(fs.readFileSync(file)))
  .listen(port, '127.0.0.1', () => console.log('terminal stand-in on 127.0.0.1:' + port));
