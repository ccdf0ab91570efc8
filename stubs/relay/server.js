// Stands in for the game's relay server (not part of this code): a socket.io server that gives clients
// string ids, counts and lists them, pairs two of them in a session and relays their game events.
// Usage: node server.js [port]   (or RELAY_PORT; 0 takes a free port). Listens on 127.0.0.1 only.
const http = require('http');
const { Server } = require('socket.io');

const port = Number(process.argv[2] || process.env.RELAY_PORT || 4567);
const server = http.createServer();
const io = new Server(server, { path: '/apps/socketioBasic/v1/socket.io' });

let nextClient = 0;
let nextSession = 0;
const clients = new Map();      // client id -> socket
const counted = new Set();      // sockets registered for the client count

function clientCommand(socket, body) { socket.emit('client-command-verified', { api: 1, ...body }); }
function serverCommand(socket, body) { socket.emit('server-command-verified', { api: 1, ...body }); }

function pushCount() {
  for (const s of counted) serverCommand(s, { 'message-type': 'clientCount', message: clients.size });
}

function peers(socket) {
  const session = socket.data.session;
  return session ? session.members.filter((s) => s !== socket) : [];
}

io.on('connection', (socket) => {
  socket.on('client-command', (data) => {
    switch (data && data['message-type']) {
      case 'newClientConnect':
        socket.data.id = 'c' + (++nextClient);
        clients.set(socket.data.id, socket);
        console.log('client ' + socket.data.id + ' connected');
        clientCommand(socket, { 'message-type': 'newClientConnect', 'client-id': socket.data.id });
        pushCount();
        break;
      case 'createSession': {
        const other = clients.get(data.message);
        if (!other || other === socket) {
          console.log('createSession: no client ' + data.message);
          break;
        }
        // The seed stays below 2^24 so it is exact as a float on the client.
        const session = { id: ++nextSession, seed: Math.floor(Math.random() * (1 << 24)), members: [socket, other] };
        const body = { 'message-type': 'createSession', 'session-id': session.id, timestamp: session.seed,
          'client-id': socket.data.id, message: other.data.id };
        for (const s of session.members) {
          s.data.session = session;
          clientCommand(s, body);
        }
        console.log('session ' + session.id + ' seed ' + session.seed + ': ' + socket.data.id + ' + ' + other.data.id);
        break;
      }
      case 'gameEvent': {
        // Every member gets it, the sender included: the client applies its own inputs from the echo.
        const body = { ...data, 'client-id': socket.data.id };
        for (const s of [socket, ...peers(socket)]) s.emit('client-command-verified', body);
        break;
      }
      case 'ping':
        clientCommand(socket, { 'message-type': 'pong' });
        break;
      case 'disconnect':
        for (const s of peers(socket)) clientCommand(s, { 'message-type': 'disconnect' });
        break;
      default:
        break;
    }
  });

  socket.on('server-command', (data) => {
    switch (data && data['message-type']) {
      case 'registerForClientCount':
        counted.add(socket);
        serverCommand(socket, { 'message-type': 'clientCount', message: clients.size });
        break;
      case 'clientList':
        serverCommand(socket, { 'message-type': 'clientList', message: [...clients.keys()].filter((id) => id !== socket.data.id) });
        break;
      case 'log':
        console.log('log: ' + JSON.stringify(data.message));
        break;
      default:
        break;
    }
  });

  socket.on('disconnect', () => {
    counted.delete(socket);
    if (socket.data.id && clients.get(socket.data.id) === socket) {
      clients.delete(socket.data.id);
      console.log('client ' + socket.data.id + ' left');
      pushCount();
    }
  });
});

server.listen(port, '127.0.0.1', () => {
  console.log('relay listening on http://127.0.0.1:' + server.address().port);
});
