// Loads seed.json into parse-server: the online cars (which the driver app would put there) and
// the app's config keys, each class only while it is empty.
const seed = require('./seed.json');
const url = process.env.PARSE_URL, headers = {
  'X-Parse-Application-Id': process.env.PARSE_APP_ID,
  'X-Parse-Master-Key': process.env.PARSE_MASTER_KEY,
  'Content-Type': 'application/json'
};
(async () => {
  for (const [className, rows] of Object.entries(seed)) {
    const existing = await (await fetch(`${url}classes/${className}?limit=1`, { headers })).json();
    if (existing.results.length > 0) continue;
    for (const row of rows) {
      const reply = await fetch(`${url}classes/${className}`, { method: 'POST', headers, body: JSON.stringify(row) });
      if (!reply.ok) throw new Error(`${className}: ${await reply.text()}`);
    }
  }
})().catch(e => { console.error(e); process.exit(1); });
