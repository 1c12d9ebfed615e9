// A connector script for the connector host: each poll raises one event through the host's
// callbackRaiseEvent, whose arguments go base64-encoded on a console line.
var context = null;
function callback(name, obj) {
  console.log(name + '$' + Buffer.from(JSON.stringify(obj)).toString('base64'));
}
module.exports = {
  onConfigureApp: function (done, ctx) { context = ctx; done(null, true); },
  onGetProcessId: function (done) { done(null, process.pid); },
  onPullEvents: function (done) {
    callback('callbackRaiseEvent', { title: 'heartbeat', severity: 'Low', source: context.config.Source });
    done(null, 1);
  },
  onSubscriptionEvent: function (done, evt) { done(null, true); }
};
