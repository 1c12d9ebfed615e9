// A channel script for the channel host: each message is appended to the configured file and
// reported delivered.
var fs = require('fs');
var context = null;
module.exports = {
  onConfigureApp: function (done, ctx) { context = ctx; done(null, true); },
  onGetProcessId: function (done) { done(null, process.pid); },
  onSendMessage: function (done, msg) {
    fs.appendFileSync(context.config.OutboxFile, msg.to + ': ' + msg.text + '\n');
    done(null, { Id: msg.id, ExternalId: msg.externalId, To: msg.to, Status: 'delivered', StatusCode: 0, Description: 'written' });
  }
};
