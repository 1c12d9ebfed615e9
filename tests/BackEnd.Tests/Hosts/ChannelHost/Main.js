// A channel script for the channel host: each message is appended to the configured file and
// reported delivered. Where the manifest enables background jobs, starting them marks the file
// "<outbox>.jobs" and sends a mail, marked plain text, of which only the HTML part is filled.
var fs = require('fs');
var context = null;
function callback(name, obj) {
  console.log(name + '$' + Buffer.from(JSON.stringify(obj)).toString('base64'));
}
module.exports = {
  onConfigureApp: function (done, ctx) { context = ctx; done(null, true); },
  onGetProcessId: function (done) { done(null, process.pid); },
  onStartBackgroundJobs: function (done) {
    fs.writeFileSync(context.config.OutboxFile + '.jobs', 'started');
    callback('callbackSendMail', { isPlainMail: true, mail: { to: 'ops@example.test', subject: 'Outbox', html: '<p>outbox started</p>' } });
    done(null, true);
  },
  onStopBackgroundJobs: function (done) { done(null, true); },
  onSendMessage: function (done, msg) {
    fs.appendFileSync(context.config.OutboxFile, msg.to + ': ' + msg.text + '\n');
    done(null, { Id: msg.id, ExternalId: msg.externalId, To: msg.to, Status: 'delivered', StatusCode: 0, Description: 'written' });
  }
};
