// A connector script for the connector host: each poll raises one event through the host's
// callbackRaiseEvent, whose arguments go base64-encoded on a console line. Where the manifest
// enables background jobs, starting them sends a mail, marked plain text, of which only the HTML
// part is filled.
var context = null;
function callback(name, obj) {
  console.log(name + '$' + Buffer.from(JSON.stringify(obj)).toString('base64'));
}
module.exports = {
  onConfigureApp: function (done, ctx) { context = ctx; done(null, true); },
  onGetProcessId: function (done) { done(null, process.pid); },
  onStartBackgroundJobs: function (done) {
    callback('callbackSendMail', { isPlainMail: true, mail: { to: 'ops@example.test', subject: 'Heartbeat', html: '<p>heartbeat started</p>' } });
    done(null, true);
  },
  onStopBackgroundJobs: function (done) { done(null, true); },
  onPullEvents: function (done) {
    callback('callbackRaiseEvent', { title: 'heartbeat', severity: 'Low', source: context.config.Source });
    done(null, 1);
  },
  onSubscriptionEvent: function (done, evt) { done(null, true); }
};
