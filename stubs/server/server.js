// Stand-in for the billing server that Storm.UI and Storm.Tray talk to. It is not the real server:
// it answers the few REST calls the clients make from data.json (re-read on every call, so the
// version or the users can be changed while it runs) and serves the socket.io rooms they join.
// Listens on 127.0.0.1; the port is STUB_PORT, else "port" in the data file (STUB_DATA, else
// data.json beside this file). STUB_VERSION, when set, replaces the version that it reports.
const fs = require('fs');
const http = require('http');
const path = require('path');
const crypto = require('crypto');

const dataFile = process.env.STUB_DATA || path.join(__dirname, 'data.json');
const readData = () => JSON.parse(fs.readFileSync(dataFile, 'utf8'));
const port = Number(process.env.STUB_PORT || readData().port);
const tokens = new Map(); // token -> user id

function send(res, status, body) {
  res.writeHead(status, { 'Content-Type': 'application/json; charset=utf-8' });
  res.end(JSON.stringify(body));
}

function publicUser(user) {
  const { Password, Company, Branch, ...rest } = user;
  return rest;
}

function route(req, body, data) {
  const url = req.url.split('?')[0];
  const base = `http://${req.headers.host}`;
  if (req.method === 'GET' && url === '/api/links') {
    return [200, { ApiUrl: `${base}/api`, SocketIoUrl: base, CCSocketIoUrl: base }];
  }
  if (req.method === 'GET' && url === '/api/apps/version') {
    return [200, { ...data.version, AppVersion: process.env.STUB_VERSION || data.version.AppVersion }];
  }
  if (req.method === 'POST' && url === '/api/users/login') {
    const user = data.users.find(u => u.Name === body.UserName);
    if (!user || user.Password !== body.Password) {
      return [400, { Message: 'ឈ្មោះអ្នកប្រើប្រាស់ ឬពាក្យសម្ងាត់មិនត្រឹមត្រូវ' }];
    }
    const token = crypto.randomBytes(16).toString('hex');
    tokens.set(token, user.Id);
    console.log(`signed in ${user.Name}`);
    return [200, { UserId: user.Id, Token: token, User: publicUser(user), Company: user.Company, Branch: user.Branch }];
  }
  const auth = (req.headers.authorization || '').replace(/^Bearer /, '');
  const me = data.users.find(u => u.Id === tokens.get(auth));
  if (!me) {
    return [401, { Message: 'សូមចូលប្រើប្រាស់ជាមុនសិន' }];
  }
  if (req.method === 'POST' && url === '/api/settings/search') {
    return [200, data.settings];
  }
  if (req.method === 'GET' && url === '/api/userprofiles/current') {
    return [200, { UserId: me.Id, FullName: me.FullName }];
  }
  const match = req.method === 'GET' && url.match(/^\/api\/users\/(\d+)$/);
  const user = match && data.users.find(u => u.Id === Number(match[1]));
  if (user) {
    return [200, publicUser(user)];
  }
  return [404, { Message: `Not found: ${req.method} ${url}` }];
}

const server = http.createServer((req, res) => {
  let raw = '';
  req.on('data', chunk => { raw += chunk; });
  req.on('end', () => {
    try {
      const [status, body] = route(req, raw ? JSON.parse(raw) : {}, readData());
      console.log(`${req.method} ${req.url} ${status}`);
      send(res, status, body);
    } catch (err) {
      send(res, 500, { Message: err.message });
    }
  });
});

// socket.io attaches its own request handler for /socket.io/ beside the REST one above.
const io = require('socket.io')(server);
io.on('connection', socket => {
  socket.on('roomJoin', room => {
    socket.join(room);
    console.log(`room joined ${room}`);
    socket.emit('roomJoined', room);
  });
  socket.on('reJoinRoom', room => {
    socket.join(room);
    console.log(`room rejoined ${room}`);
  });
  socket.on('roomLeave', room => {
    socket.leave(room);
    console.log(`room left ${room}`);
  });
  socket.on('roomUpdate', (room, data) => {
    console.log(`room updated ${room}`);
    io.to(room).emit(`roomUpdated:${room}`, data);
  });
});

server.listen(port, '127.0.0.1', () => console.log(`stub server listening on 127.0.0.1:${port}`));
